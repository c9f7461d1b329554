/*
 * Lazily created singleton that loads UI prefabs from Resources, keeps each prefab in a static
 * field after its first load, and instantiates pages under a given canvas transform with zero
 * offsets. Most Show methods create a new instance on every call; the parental gate and the game
 * setting page are kept as single reused instances. It also blocks and restores input by toggling
 * the scene's EventSystem through coroutines, spawns particle prefabs, and caches a world-space
 * screen size computed from the main camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// UI管理
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _instance = null;
    /// <summary>
    /// When no instance exists, or the previous one was destroyed (Unity's == null is true for
    /// destroyed objects), a new GameObject carrying the component is created, so callers never
    /// receive null.
    /// </summary>
    public static UIManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "UIManager";
                _instance = go.AddComponent<UIManager>();
                _instance.isAwakeInit = false;
            }
            return _instance;
        }
    }

    /// <summary>
    /// The prefab is loaded once; the gate object itself is also kept and reused, so every call
    /// returns the same ParentalGate.
    /// </summary>
    private static GameObject parentalGatePrefab;
    private static GameObject parentalGate;

    /// <summary>
    /// Loaded once and, like the gate, reused as a single instance across calls.
    /// </summary>
    private static GameObject settingPrefab;
    private static GameObject settingInst;

    /// <summary>
    /// The prefabs from here on are cached after the first load, but each Show call instantiates a
    /// new copy from them.
    /// </summary>
    private static GameObject releaxPrefab;

    private static GameObject seasideshopPrefab;
    private static GameObject snowshopPrefab;
    private static GameObject TrainshopPrefab;
    private static GameObject EvalutePrefab;
    private static GameObject ExchangePrefab;
    private static GameObject AboutPagePrefab;
    private static GameObject ADshowPrefab;
    private static GameObject unlockPrefab;

    //等级提示
    public static readonly float LevelUpTime = 2f;
    //等级段提示
    public static readonly float PeriodUpTime = 2f;

    /// <summary>
    /// awake中是否初始化单例
    /// </summary>
    private bool isAwakeInit = true;

    /// <summary>
    /// 缓存屏宽
    /// </summary>
    private float screenWidth = -1f;
    /// <summary>
    /// 缓存屏高
    /// </summary>
    private float screenHeight = -1f;

    /// <summary>
    /// Registers the singleton and keeps the object across scene loads only while isAwakeInit is
    /// true.
    /// </summary>
    void Awake()
    {
        if (isAwakeInit)
        {
            DontDestroyOnLoad(gameObject);

            _instance = this;
        }
    }

    /// <summary>
    /// 打开场景
    /// </summary>
    /// <param name="sceneName"></param>
    private void OpenScene(string sceneName, float delayTime = 0f, bool syncOpen = false)
    {
    }

    /// <summary>
    /// 锁屏
    /// </summary>
    /// <param name="unlockTime">自动恢复屏幕锁的时间(为负值则不起用自动恢复）</param>
    public void LockScreen(float unlockTime = -1f)
    {
        // Input is not disabled right away; the coroutine waits 0.01 seconds first.
        StartCoroutine(LockScreenCoroutine(unlockTime));
    }
    /// <summary>
    /// 解锁
    /// </summary>
    public void UnlockScreen()
    {
        // Starts the re-enable with no extra delay.
        StartCoroutine(UnlockScreenCoroutine(0));
    }
    /// <summary>
    /// Waits 0.01 seconds, then disables the EventSystem so UI stops receiving input; a positive
    /// unlockTime schedules the re-enable in a second coroutine.
    /// </summary>
    public IEnumerator LockScreenCoroutine(float unlockTime)
    {

        //等下一帧
        yield return new WaitForSeconds(0.01f);

        // The lookup is by the name EventSystem, so an object with that exact name and an
        // EventSystem component must exist in the scene.
        GameObject go = GameObject.Find("EventSystem");
        EventSystem eventSystem = go.GetComponent<EventSystem>();
        eventSystem.enabled = false;

        // Zero or negative values leave input blocked until UnlockScreen is called; for example
        // LockScreen(1.5f) restores input about 1.51 seconds after the call.
        if (unlockTime > 0)
        {
            StartCoroutine(UnlockScreenCoroutine(unlockTime));
        }
    }
    public IEnumerator UnlockScreenCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        //恢复控制
        GameObject go = GameObject.Find("EventSystem");
        EventSystem eventSystem = go.GetComponent<EventSystem>();
        eventSystem.enabled = false;
        eventSystem.enabled = true;

    }

    /// <summary>
    /// 销毁子对象
    /// </summary>
    /// <param name="transform"></param>
    public static void DestroyChildren(Transform transform)
    {
        // A null transform returns without doing anything.
        if (transform == null)
        {
            return;
        }

        foreach (Transform child in transform)
        {
            // Destroy is deferred to the end of the frame, so the children still appear under the
            // transform until then.
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 显示3D粒子特效
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="path"></param>
    public void ShowParticle3D(Transform parent, Vector3 pos, string path)
    {
        // The prefab is loaded from the given Resources path on every call; it is not cached like
        // the page prefabs.
        Transform tran = Instantiate<GameObject>(Resources.Load<GameObject>(path)).transform;
        // Setting parent keeps the world position, then localPosition replaces it with pos
        // relative to the parent.
        tran.parent = parent;
        tran.localPosition = pos;

        ParticleSystem[] particles = tran.GetComponentsInChildren<ParticleSystem>();

        // Systems with playOnAwake start on their own when instantiated; only the others are
        // started here.
        for (int i = 0; i < particles.Length; ++i)
        {
            if (particles[i].playOnAwake == false)
            {
                particles[i].Play();
            }
        }
    }


    /// <summary>
    /// 亲子门
    /// </summary>
    /// <param name="canvas"></param>
    public ParentalGate ShowParentalGate(Transform canvas)
    {
        // With a null canvas nothing is loaded, created or moved, and the previously created gate
        // is returned.
        if (canvas != null)
        {
            if (parentalGatePrefab == null)
            {
                parentalGatePrefab = Resources.Load<GameObject>("UIPrefab/ParentalGate");
            }

            if (parentalGate == null)
            {
                parentalGate = Instantiate(parentalGatePrefab);
            }

            parentalGate.SetActive(true);

            // Clears digits typed during an earlier showing and reapplies the localized prompts.
            parentalGate.GetComponent<ParentalGate>().RefreshText();

            parentalGate.transform.SetParent(canvas);
            parentalGate.transform.localScale = Vector3.one;
            // Zero offsets make the rect match its anchors, which fills the canvas when the prefab
            // uses stretch anchors.
            parentalGate.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            parentalGate.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
        return parentalGate.GetComponent<ParentalGate>();
    }

    /// <summary>
    /// 游戏内设置
    /// </summary>
    /// <param name="normalSetting"></param>
    /// <param name="canvas"></param>
    public void ShowGameSetting(Transform canvas, bool normalSetting = true)
    {
        if (canvas != null)
        {
            if (settingPrefab == null)
            {
                settingPrefab = Resources.Load<GameObject>("Prefabs/GameSetting/GameSetting");
            }

            if (settingInst == null)
            {
                settingInst = Instantiate(settingPrefab);
            }

            settingInst.SetActive(true);

            settingInst.transform.SetParent(canvas);
            settingInst.transform.localScale = Vector3.one;
            settingInst.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            settingInst.GetComponent<RectTransform>().offsetMin = Vector2.zero;

            // Moved to the last sibling so it draws above the canvas's other children; the gate is
            // not reordered this way.
            settingInst.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// 放松工具
    /// </summary>
    /// <param name="canvas"></param>
    public GameObject ShowReleax(Transform canvas)
    {
        if (canvas != null)
        {
            if (releaxPrefab == null)
            {
                releaxPrefab = Resources.Load<GameObject>("Prefabs/Releax/Releax");
            }

            // Unlike the setting page, every call creates another copy; the caller receives it,
            // and null is returned for a null canvas.
            GameObject go = Instantiate(releaxPrefab);
            go.SetActive(true);

            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            return go;
        }
        return null;
    }

    /// <summary>
    /// 获取UI屏幕尺寸
    /// </summary>
    /// <returns></returns>
    public Vector2 GetScreenSize()
    {
        // Both fields start at -1, so the first call computes the size and later calls return the
        // cached values.
        if (screenWidth >= 0 && screenHeight >= 0)
        {
            return new Vector2(screenWidth, screenHeight);
        }

        float xmin;
        float xmax;
        float ymin;
        float ymax;
        // Projects the viewport's top-right corner at a depth equal to the camera's distance from
        // z=0, then mirrors it around the camera position; for a camera at (0,0,-10) looking along
        // z with that corner at (8.9,5,0), width is 17.8 and height 10.
        Vector3 rightTopPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Mathf.Abs(Camera.main.transform.position.z)));

        xmin = Camera.main.transform.position.x - (rightTopPos.x - Camera.main.transform.position.x);
        xmax = rightTopPos.x;
        ymax = rightTopPos.y;
        ymin = Camera.main.transform.position.y - (rightTopPos.y - Camera.main.transform.position.y);

        // Cached from here on; nothing in this class resets it, so later camera or resolution
        // changes are not picked up.
        screenWidth = xmax - xmin;
        screenHeight = ymax - ymin;

        return new Vector2(screenWidth, screenHeight);

    }

    /// <summary>
    /// SeasideShopping
    /// </summary>
    /// <param name="canvas"></param>
    public GameObject ShowSeasideShop(Transform canvas)
    {
        // Same flow as ShowReleax: prefab cached on first use, a new instance per call stretched
        // over the canvas, null for a null canvas.
        if (canvas != null)
        {
            if (seasideshopPrefab == null)
            {
                seasideshopPrefab = Resources.Load<GameObject>("UIPrefab/UI_shopseaside");
            }
            GameObject go = Instantiate(seasideshopPrefab);
            go.SetActive(true);

            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            return go;
        }

        return null;
    }

    /// <summary>
    /// SnowShopping
    /// </summary>
    /// <param name="canvas"></param>
    public GameObject ShowSnowShop(Transform canvas)
    {
        // Same flow as the seaside shop, using the snow shop prefab.
        if (canvas != null)
        {
            if (snowshopPrefab == null)
            {
                snowshopPrefab = Resources.Load<GameObject>("UIPrefab/UI_shopsnow");
            }
            GameObject go = Instantiate(snowshopPrefab);
            go.SetActive(true);

            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            return go;
        }

        return null;
    }

    /// <summary>
    /// TrainShopping
    /// </summary>
    /// <param name="canvas"></param>
    public GameObject ShowTrainShop(Transform canvas)
    {
        // Same flow as the seaside shop, using the train shop prefab.
        if (canvas != null)
        {
            if (TrainshopPrefab == null)
            {
                TrainshopPrefab = Resources.Load<GameObject>("UIPrefab/UI_trainshop");
            }
            GameObject go = Instantiate(TrainshopPrefab);
            go.SetActive(true);

            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            return go;
        }

        return null;
    }
    /// <summary>
    /// Also zeroes anchoredPosition3D, which clears any z offset, and gives the instance a fixed
    /// name instead of the clone name; nothing is returned, and a null canvas does nothing.
    /// </summary>
    public void ShowEvalute(Transform canvas)
    {
        if (canvas != null)
        {
            if (EvalutePrefab == null)
            {
                EvalutePrefab = Resources.Load<GameObject>("UIPrefab/UI_EvalutePage");
            }

            GameObject go = Instantiate(EvalutePrefab);
            go.name = "Evalute";
            go.SetActive(true);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }
    /// <summary>
    /// Same flow as ShowEvalute, naming the instance UI_Exchange.
    /// </summary>
    public void ShowExchangePage(Transform canvas)
    {
        if (canvas != null)
        {
            if (ExchangePrefab == null)
            {
                ExchangePrefab = Resources.Load<GameObject>("UIPrefab/UI_Exchange");
            }

            GameObject go = Instantiate(ExchangePrefab);
            go.name = "UI_Exchange";
            go.SetActive(true);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    /// <summary>
    /// Same flow as ShowEvalute, naming the instance AboutUs.
    /// </summary>
    public void ShowAboutPage(Transform canvas)
    {
        if (canvas != null)
        {
            if (AboutPagePrefab == null)
            {
                AboutPagePrefab = Resources.Load<GameObject>("UIPrefab/UI_AboutUs");
            }

            GameObject go = Instantiate(AboutPagePrefab);
            go.name = "AboutUs";
            go.SetActive(true);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }
    /// <summary>
    /// Same flow as ShowEvalute, naming the instance ADTip.
    /// </summary>
    public void ShowADPage(Transform canvas)
    {
        if (canvas != null)
        {
            if (ADshowPrefab == null)
            {
                ADshowPrefab = Resources.Load<GameObject>("UIPrefab/UI_ADtip");
            }

            GameObject go = Instantiate(ADshowPrefab);
            go.name = "ADTip";
            go.SetActive(true);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    /// <summary>
    /// Same flow as ShowEvalute, naming the instance evaluteUnlock.
    /// </summary>
    public void ShowUnlockPage(Transform canvas)
    {
        if (canvas != null)
        {
            if (unlockPrefab == null)
            {
                unlockPrefab = Resources.Load<GameObject>("UIPrefab/evaluteUnlock");
            }

            GameObject go = Instantiate(unlockPrefab);
            go.name = "evaluteUnlock";
            go.SetActive(true);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }
}
