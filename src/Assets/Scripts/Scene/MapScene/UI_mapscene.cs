/*
 * Drives the scrollable world map. Start places the background at the offset for the level index
 * stored in GameData, shows that level's person demand and wires the shop, settings and Christmas
 * buttons. Every frame, Update reads the background's x offset and calls each level's Show or Hide
 * methods depending on whether the offset lies in that level's window, so icons fade in as their
 * area scrolls into view. Update also blinks level_2's light. The rate button subscribes to the
 * plugin's rate-success event, which stores a pref and refreshes LockCon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_mapscene : MonoBehaviour {
    enum slideVector {
        nullVector, up, down, left, right
    }

    slideVector currentVector;
    Vector2 beginPos = new Vector2(110, 0);

    float timer;
    int currentlevelNum;
    /// <summary>
    /// Background x offset: larger values show the first levels and smaller ones the later levels
    /// (level index 0 starts at 2900, index 5 at -3000).
    /// </summary>
    float currentbgPosX;

    void Start() {

        ADManager.instance.Showbanner();

        PluginManager.Instance.ShowNativeIconAd();
        AudioManager.instance.PlayBgMusic();

        // The drag tip appears only when both TipsManager flags are set; Update hides it on the
        // first press.
        if (TipsManager.instance.GetisShowTips() && TipsManager.instance.GetmainTip()) {
            transform.Find("tip").gameObject.SetActive(true);
        }

        // Each x value here sits inside that level's person-demand window in Update. For example,
        // index 3 places bg at -350, within (-692, 409), so the icon shown here stays shown on the
        // next frame. Index 5 has no demand to show, and any other index leaves bg at its scene
        // position.
        switch (GameData.instance.GetcurrentLevel()) {

        case 0:
            transform.Find("bg").GetComponent<RectTransform>().anchoredPosition = new Vector2(2900, 0);
            transform.Find("bg/level_1").GetComponent<Level1M>().ShowDemand();
            break;

        case 1:
            transform.Find("bg").GetComponent<RectTransform>().anchoredPosition = new Vector2(1910, 0);
            transform.Find("bg/level_2").GetComponent<Level2M>().ShowDemand();
            break;

        case 2:
            transform.Find("bg").GetComponent<RectTransform>().anchoredPosition = new Vector2(980, 0);
            transform.Find("bg/level_3").GetComponent<Level3M>().ShowDemand();
            break;

        case 3:
            transform.Find("bg").GetComponent<RectTransform>().anchoredPosition = new Vector2(-350, 0);
            transform.Find("bg/level_4").GetComponent<Level4M>().ShowDemand();
            break;

        case 4:
            transform.Find("bg").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1745, 0);
            transform.Find("bg/level_5").GetComponent<Level5M>().ShowDemand();
            break;

        case 5:
            transform.Find("bg").GetComponent<RectTransform>().anchoredPosition = new Vector2(-3000, 0);
            break;

        default:
            break;
        }

        transform.Find("btn_shop").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            transform.parent.Find("shop").gameObject.SetActive(true);
        });

        transform.Find("btn_setting").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            // Moves the shared settings object under Canvas, resets its scale and zeroes both
            // offsets so it fills its anchors, then sets it up before activating it.
            GameSettingCon.instance.gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
            GameSettingCon.instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
            GameSettingCon.instance.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            GameSettingCon.instance.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            GameSettingCon.instance.normalSetting();
            GameSettingCon.instance.gameObject.SetActive(true);
        });

        transform.Find("btn_christmas").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("categorypage");
            SceneManager.LoadScene("ChristmasGame");
        });
    }

    // Update is called once per frame
    void Update() {
        //明显拖动引导layout消失
        if (Input.GetMouseButton(0) && (transform.Find("tip").gameObject.activeSelf))
        {
            // Any held primary button or touch dismisses the drag tip.
            transform.Find("tip").gameObject.SetActive(false);
        }


        currentbgPosX = transform.Find("bg").GetComponent<RectTransform>().anchoredPosition.x;
        // The windows overlap, so neighbouring levels can show icons at the same time. At x =
        // 1910, level_2 shows both its person icon (1404..2505) and its transport icon
        // (1240..2699), while level_1 and level_3 hide theirs.
        if (currentbgPosX < 3000 && currentbgPosX > 2564) {
            transform.Find("bg/level_1").GetComponent<Level1M>().ShowDemand();
        }
        else {
            transform.Find("bg/level_1").GetComponent<Level1M>().HideDemand();
        }

        if (currentbgPosX < 2505 && currentbgPosX > 1404) {
            transform.Find("bg/level_2").GetComponent<Level2M>().ShowDemand();
        }
        else {
            transform.Find("bg/level_2").GetComponent<Level2M>().HideDemand();
        }

        if (currentbgPosX < 1694 && currentbgPosX > 583) {
            transform.Find("bg/level_3").GetComponent<Level3M>().ShowDemand();
        }
        else {
            transform.Find("bg/level_3").GetComponent<Level3M>().HideDemand();
        }

        if (currentbgPosX < 409 && currentbgPosX > -692) {
            transform.Find("bg/level_4").GetComponent<Level4M>().ShowDemand();
        }
        else {
            transform.Find("bg/level_4").GetComponent<Level4M>().HideDemand();
        }

        if (currentbgPosX < -1262 && currentbgPosX > -2353) {
            transform.Find("bg/level_5").GetComponent<Level5M>().ShowDemand();
        }
        else {
            transform.Find("bg/level_5").GetComponent<Level5M>().HideDemand();
        }

        if (currentbgPosX < 3000 && currentbgPosX > 2323) {
            transform.Find("bg/level_1").GetComponent<Level1M>().ShowTransportDemand();
        }
        else {
            transform.Find("bg/level_1").GetComponent<Level1M>().HideTransportDemand();
        }

        if (currentbgPosX < 2699 && currentbgPosX > 1240) {
            transform.Find("bg/level_2").GetComponent<Level2M>().ShowTransportDemand();
        }
        else {
            transform.Find("bg/level_2").GetComponent<Level2M>().HideTransportDemand();
        }
        //解锁后才显示
        if (currentbgPosX < 1819 && currentbgPosX > 299) {
            if (LevelManager.instance.isPlaceunLock("farm")) {
                transform.Find("bg/level_3").GetComponent<Level3M>().ShowTransportDemand();
            }
        }
        else {
            transform.Find("bg/level_3").GetComponent<Level3M>().HideTransportDemand();
        }

        if (currentbgPosX < 48 && currentbgPosX > -983) {
            if (LevelManager.instance.isPlaceunLock("snowresort")) {
                transform.Find("bg/level_4").GetComponent<Level4M>().ShowTransportDemand();
            }
        }
        else {
            transform.Find("bg/level_4").GetComponent<Level4M>().HideTransportDemand();
        }

        if (currentbgPosX < -1109 && currentbgPosX > -2503) {
            if (LevelManager.instance.isPlaceunLock("seasidetown")) {
                transform.Find("bg/level_5").GetComponent<Level5M>().ShowTransportDemand();
            }
        }
        else {
            transform.Find("bg/level_5").GetComponent<Level5M>().HideTransportDemand();
        }

        // Counts up to one second, then resets to 0 (dropping any overshoot) and flips the light,
        // so it is on for about a second and off for about a second.
        if (timer < 1) {
            timer += Time.deltaTime;
        }
        else {
            timer = 0;
            transform.Find("bg/level_2/light").gameObject.SetActive(!transform.Find("bg/level_2/light").gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Removing before adding keeps a single subscription, so repeated clicks don't make
    /// RateSucceed run several times.
    /// </summary>
    public void EvaluteBtnClick(Button button) {
        AudioManager.instance.PlayButtonSound();
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
        PluginManager.Instance.OnRateusSuccedEvent += RateSucceed;
        AnalyAdapter.getInstance().rateus();
    }

    /// <summary>
    /// Unsubscribes so the plugin's event stops holding a reference to this object once the map
    /// scene is destroyed.
    /// </summary>
    void OnDestroy() {
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
    }

    /// <summary>
    /// RateSucceed runs once: it drops its own subscription, stores Evalute = 1 in PlayerPrefs and
    /// then refreshes LockCon's lock state.
    /// </summary>
    void RateSucceed() {
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;

        PlayerPrefs.SetInt("Evalute", 1);
        LockCon.instance.RefreshLock();
    }

}
