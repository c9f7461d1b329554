/*
 * Runs a drag-and-drop feeding game on a UI canvas: the player picks one of four items ("game",
 * "hamburger", "music", "drink") and drops it on a standing boy, who plays a matching reaction.
 * Update finds the item under the pointer with a 2D raycast, and a shared "target" image then
 * follows the pointer. Releasing the pointer within distanceThreshold of the boy starts the
 * reaction, and each reaction's tween callback restores currentTarget. The first completion of
 * each item goes through ShowStep, which fills the next of four progress slots. The fourth slot
 * plays a closing sequence that returns to the Main scene. The "game" item instead opens a chooser
 * panel that pauses dragging until its quit button is pressed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
public class cablecarGameM : MonoBehaviour
{
    /// <summary>
    /// When true, Update ignores presses and drags; mouse releases are still handled. The "game"
    /// reaction sets it and btn_quit clears it.
    /// </summary>
    private bool GameisEnd;

    private Texture2D personTex;
    /// <summary>
    /// Anchored position of the boy, read once in Start; every release measures the target's
    /// anchored position against it.
    /// </summary>
    Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Scratch value used to re-offset the dragged target each frame.
    /// </summary>
    Vector2 finaltarget = Vector2.zero;
    private string personTexPath = "TrainGame/personbg/5_standboy/";
    public int distanceThreshold = 200; // 可调整的距离阈值
    /// <summary>
    /// Name of the item being dragged or last reacted to. string.Empty means a reaction is still
    /// playing, which blocks new pickups and matches no drop branch. It starts non-empty so the
    /// first pickup is allowed.
    /// </summary>
    string currentTarget = "hamburger";
    string trackgameprefabPath = "TrackGame/GamePrefab/PuzzleGame";
    private string drivegameprefabPath = "DriveGame/GamePrefab/";

    string trainAssemblyprefabPath = "TrainAssembly/GamePrefab/";


    /// <summary>
    /// Items whose reaction has already counted toward a progress slot, so repeating an item fills
    /// nothing new.
    /// </summary>
    private List<string> CompleteSteps = new List<string>();
    /// <summary>
    /// Wires the four buttons and captures the drop point; the buttons on the choosegame panel only
    /// matter once the "game" reaction has shown it.
    /// </summary>
    void Start()
    {
        // Opens the puzzle prefab as an overlay under Canvas; the scene is not changed.
        transform.Find("choosegame/trickgame").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            GameObject obj = Resources.Load(trackgameprefabPath) as GameObject;
            obj = GameObject.Instantiate(obj);
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            // Zero offsets, with what the prefab's anchors must be, stretch the overlay to fill
            // its parent; zero anchored position and unit scale undo any transform picked up from
            // SetParent.
            obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        transform.Find("choosegame/puzzlegame").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            GameObject obj = Resources.Load(trainAssemblyprefabPath + "cablecar") as GameObject;
            obj = GameObject.Instantiate(obj);
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        // Closes the chooser and records the "game" step, since the "game" callback leaves
        // currentTarget as "game" and does not call ShowStep itself.
        transform.Find("choosegame/btn_quit").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            transform.Find("choosegame").gameObject.SetActive(false);
            if (!CompleteSteps.Contains(currentTarget))
            {
                ShowStep();
                CompleteSteps.Add(currentTarget);
            }
            // Re-enables dragging.
            GameisEnd = false;
        });
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });

        // Read only once, so moving the boy at runtime would not move the drop point.
        targetPos = transform.Find("standboy").GetComponent<RectTransform>().anchoredPosition;//确定目标位置

    }
    // Update is called once per frame
    void Update()
    {
        // Holding the button is checked every frame; picking up and dragging both happen while it
        // is held.
        if (!GameisEnd)
        {
            if (Input.GetMouseButton(0))
            {
                //处于吸附状态
                if (transform.Find("target").gameObject.activeSelf)
                {
                    // The target is first snapped under the pointer, then shifted 100 left and 100
                    // up in anchored space. For example, a pointer at anchored (300, 200) leaves
                    // the target at (200, 300). Because the snap comes first each frame, the shift
                    // does not pile up.
                    transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);//坐标实时变化
                    finaltarget = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;//坐标信息转为2D数据
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(finaltarget.x - 100, finaltarget.y + 100, 0f);//手指下滑,避免被手指阻挡视线

                }//选中
                else
                {//射线检测
                    // A zero direction makes this a point test at the pointer's world position
                    // rather than a cast along a line.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    if (hit.collider != null && hit.collider.gameObject.tag == "traingame")
                    {
                        // The still-inactive target moves to any "traingame" collider it hits,
                        // even one without a matching name. An item is only picked up when
                        // currentTarget is non-empty, that is, when no reaction is playing.
                        transform.Find("target").position = hit.collider.transform.position;//跟随目标点运动
                        //初始指定生词
                        if (hit.collider.gameObject.name == "game" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            // The target copies the touched item's sprite and size, so one shared
                            // object stands in for whichever item is dragged.
                            transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;//指定精灵图片
                                                                                                                                         // 确保 target 和 item 拥有相同的尺寸
                            transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "game";//指定生词

                        }
                        else if (hit.collider.gameObject.name == "hamburger" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;//指定精灵图片
                                                                                                                                         // 确保 target 和 item 拥有相同的尺寸
                            transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "hamburger";//指定生词

                        }
                        else if (hit.collider.gameObject.name == "music" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;//指定精灵图片
                                                                                                                                         // 确保 target 和 item 拥有相同的尺寸
                            transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "music";//指定生词

                        }
                        else if (hit.collider.gameObject.name == "drink" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;//指定精灵图片
                                                                                                                                         // 确保 target 和 item 拥有相同的尺寸
                            transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "drink";//指定生词

                        }
                    }
                }
            }
        }
        // Checked even while GameisEnd is true, but an inactive target sitting far away does not
        // pass the distance test.
        if (Input.GetMouseButtonUp(0))
        {
            // Hiding the target does not move it, so the distance below still uses the last drag
            // position.
            transform.Find("target").gameObject.SetActive(false);
            //砍距离阈值

            if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                // Parks the target away from the boy, so that when (1000, 0) lies beyond the
                // threshold a later release without a new drag does not replay the reaction.
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition = new Vector2(1000f, 0f);

                if (currentTarget == "hamburger")
                {
                    AudioManager.instance.PlaySound("eat_sound");
                    transform.Find("standboy/mouth").GetComponent<Animator>().CrossFade("eat", 0.1f);
                    // Emptying currentTarget blocks pickups and repeated drops until the callback
                    // restores it.
                    currentTarget = string.Empty;
                    // The fade acts as a 3-second timer whose completion returns the mouth to
                    // "normal" and re-enables input.
                    transform.Find("standboy/mouth").GetComponent<Image>().DOFade(1f, 3f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        transform.Find("standboy/mouth").GetComponent<Animator>().CrossFade("normal", 0.1f);
                        // currentTarget is set back before the CompleteSteps check, so the check
                        // and the Add use this item's name.
                        currentTarget = "hamburger";
                        if (!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                    });
                }
                else if (currentTarget == "drink")
                {
                    AudioManager.instance.PlaySound("drink_sound");
                    transform.Find("standboy/mouth").GetComponent<Animator>().CrossFade("drink", 0.1f);
                    currentTarget = string.Empty;
                    transform.Find("standboy/straw").gameObject.SetActive(true);
                    // The juice image slides to y = -45 over 5 seconds. It is reset to its
                    // starting y in the callback, so the next drink starts full.
                    transform.Find("standboy/straw/drink/mask/juice").GetComponent<RectTransform>().DOAnchorPosY(-45f, 5f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        transform.Find("standboy/straw").gameObject.SetActive(false);
                        transform.Find("standboy/mouth").GetComponent<Animator>().CrossFade("normal", 0.1f);
                        currentTarget = "drink";
                        transform.Find("standboy/straw/drink/mask/juice").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -1.2f); ;
                        if (!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                    });
                }
                else if (currentTarget == "music")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    currentTarget = string.Empty;
                    transform.Find("standboy/music/note").gameObject.SetActive(true);
                    // The image fades in over 1 second and then holds for 3 seconds, because the
                    // second fade already starts at alpha 1. Its alpha is then set back to 0 so
                    // the next play fades in again.
                    transform.Find("standboy/music").GetComponent<Image>().DOFade(1f, 1f).OnComplete(() =>
                    {
                        transform.Find("standboy/music").GetComponent<Image>().DOFade(1f, 3f).OnComplete(() =>
                        {
                            transform.Find("standboy/music/note").gameObject.SetActive(false);
                            transform.Find("standboy/music").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                            currentTarget = "music";
                            if (!CompleteSteps.Contains(currentTarget))
                            {
                                ShowStep();
                                CompleteSteps.Add(currentTarget);
                            }
                        });
                    });
                }
                else if (currentTarget == "game")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    // The sprite is built from the whole loaded texture with a centred pivot; the
                    // boy shows this pose for the 1-second tween, then switches back to "normal".
                    personTex = Resources.Load(personTexPath + "game") as Texture2D;
                    transform.Find("standboy").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0f, 0f, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    currentTarget = string.Empty;
                    transform.Find("standboy/mouth").GetComponent<Image>().DOFade(1f, 1f).OnComplete(() =>
                    {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        transform.Find("standboy").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0f, 0f, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        // Shows the chooser and, through GameisEnd, stops dragging; the step for
                        // "game" is recorded later by btn_quit.
                        transform.Find("choosegame").gameObject.SetActive(true);
                        currentTarget = "game";
                        GameisEnd = true;
                    });
                }


            }
        }
    }
    /// <summary>
    /// Final sequence: shows a native ad for the given number of seconds, hides it, then loads
    /// Main.
    /// </summary>
    private IEnumerator ShowKolaAnimation(float time)
    {
        transform.Find("kolaAnimation").gameObject.SetActive(true);
        // The ad rectangle is half the screen and centred; on a 1920x1080 screen it starts at
        // (480, 270) and is 960x540.
        ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));

        // 动画持续时间
        yield return new WaitForSeconds(time);
        ADManager.instance.HideNativeAd();
        //返回主界面
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Fills the first progress slot whose filling is still fully transparent and flashes the star
    /// over it. Four slots match the four distinct items that CompleteSteps lets through.
    /// </summary>
    private void ShowStep()
    {
        // The test is for exact zero alpha, so a slot whose 0.5-second fade has only begun already
        // counts as filled, and a quick second call moves on to the next slot.
        if (transform.Find("steps/step1/filling").GetComponent<Image>().color.a == 0)
        {
            transform.Find("steps/step1/filling").GetComponent<Image>().DOFade(1, 0.5f);
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step1/filling").transform.position.x, transform.Find("steps/step1/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if (transform.Find("steps/step2/filling").GetComponent<Image>().color.a == 0)
        {
            transform.Find("steps/step2/filling").GetComponent<Image>().DOFade(1, 0.5f);
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step2/filling").transform.position.x, transform.Find("steps/step2/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if (transform.Find("steps/step3/filling").GetComponent<Image>().color.a == 0)
        {
            transform.Find("steps/step3/filling").GetComponent<Image>().DOFade(1, 0.5f);
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step3/filling").transform.position.x, transform.Find("steps/step3/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if (transform.Find("steps/step4/filling").GetComponent<Image>().color.a == 0)
        {
            // For the last slot the star is only moved, not shown, and the closing sequence waits
            // until the fill finishes.
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step4/filling").transform.position.x, transform.Find("steps/step4/filling").transform.position.y, 0);
            transform.Find("steps/step4/filling").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
            {
                StartCoroutine(ShowKolaAnimation(3f));
                AudioManager.instance.PlaySound("gamecomplete");

            });
        }
    }

    /// <summary>
    /// Shows the star for 1.5 seconds; overlapping calls share the one star object.
    /// </summary>
    private IEnumerator showStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }
}
