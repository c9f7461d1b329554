/*
 * Runs a drag-and-drop assembly puzzle on a UI canvas. Pressing on a collider tagged
 * traincomponent hides that entry in choose and shows a shared target image with the part's
 * texture, and the image then follows the pointer while the button is held. On release, the
 * target's anchored position is compared with the matching slot under train. A close drop fades
 * that slot in and then re-enables the next part in the order chair, fire_hydrant, driving_seat,
 * wheel, pantograph; a far drop puts the entry back in choose. CurrentComponents, targetPos and
 * GameSucceed carry the pick from the press frames to the release frame, and placing the
 * pantograph starts a tween chain that ends by destroying this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Expects children named target, tip, star, star_blue, lighting, bg, choose and train, each looked
/// up with transform.Find on every use rather than cached.
/// </summary>
public class highspeedtrainassembly : MonoBehaviour
{ 

    /// <summary>
    /// Texture of the part last picked, reloaded from Resources on every pick and used to build the
    /// target sprite.
    /// </summary>
    private Texture2D ingredientTex;
    /// <summary>
    /// Resources folder prefix with the part name appended, so picking the chair loads
    /// TrainAssembly/6_highspeedtrain/chair.
    /// </summary>
    string targetTexPath = "TrainAssembly/6_highspeedtrain/";

    // 当前要放置的部件
    string CurrentComponents = string.Empty;
    // 可放置的距离阈值
    public int distanceThreshold = 300;
    // 目标部件位置
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Scratch copy of the target's anchored position, used only to write it back with z forced to
    /// 0 while dragging.
    /// </summary>
    private Vector2 targetfinalPos = Vector2.zero;

    /// <summary>
    /// Set only at the end of the completion chain; once true, releases are ignored, so no more
    /// drops are judged.
    /// </summary>
    private bool GameSucceed;
 
    void Start()
    {
        // Shrink is used while this puzzle is open; both exit paths set the parent scaler back to
        // Expand.
        transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;

        // Return button plays the click sound, asks for an interstitial ad, then hides and
        // destroys this object.
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            Destroy(gameObject);
            transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        });

        // The hint shows only when tips are on and the flag for whichever sibling level is present
        // allows it; ATB is checked before BTA.
        if (TipsManager.instance.GetisShowTips())
        {
            if (transform.parent.Find("highspeedrailATB(Clone)"))
            {
                if (TipsManager.instance.Getlevel1puzzlegame())
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    // Loops the tip from its scene position to (-500, 240) over 2 seconds,
                    // restarting until the first press stops it in Update.
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-500, 240), 2).SetLoops(-1, LoopType.Restart);
                }
            }
            else if (transform.parent.Find("highspeedrailBTA(Clone)"))
            {
                if (TipsManager.instance.Getlevel2puzzlegame())
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    // For BTA the tip first jumps to the choose panel's anchored position, so the
                    // loop starts from there.
                    transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("choose").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-500, 240), 2).SetLoops(-1, LoopType.Restart);
                }
            }
        }

        AudioManager.instance.PlayVoice("highspeedpassengertrain");
    }
    void Update()
    {
        // Runs on every held frame: the first pressed frame picks a part by raycast, and later
        // frames drag the target that is already active.
        if (Input.GetMouseButton(0))
        {
            // Any press hides the hint and stops its loop; DOKill(false) leaves the tip where it
            // is instead of jumping to the tween's end.
            transform.Find("tip").gameObject.SetActive(false);
            transform.Find("tip").GetComponent<RectTransform>().DOKill(false);
            // 拖拽到，跟随鼠标移动
            if (transform.Find("target").gameObject.activeSelf)
            {
                // ScreenToWorldPoint keeps the camera's z, so the next two lines read the anchored
                // position back and zero its z to keep the image on the canvas plane.
                transform.Find("target").position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y,0);
            }
            else
            {
                // A 2D raycast with zero direction returns the collider under the pointer, if
                // there is one.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && hit.collider.gameObject.tag == "traincomponent")
                {
                    // The five branches differ only in the part name; each loads the texture,
                    // sizes the target to the texture's pixel size, places it on the picked entry,
                    // hides that entry and stores the slot's anchored position as the drop goal.
                    if (hit.collider.gameObject.name == "chair")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "chair";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        // Full-texture rect with a centered pivot, so the sprite shows the whole
                        // image.
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        // targetPos is the anchored position of the same-named slot under train,
                        // read at pick time.
                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit.collider.gameObject.name == "fire_hydrant")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "fire_hydrant";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit.collider.gameObject.name == "driving_seat")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "driving_seat";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit.collider.gameObject.name == "wheel")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "wheel";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit.collider.gameObject.name == "pantograph")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "pantograph";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                }
            }
        }
        // A release is judged once per click, and judging stops when the final tween chain sets
        // GameSucceed.
        if (Input.GetMouseButtonUp(0) && GameSucceed == false)
        {
            // With the target at (400, 100) and the slot at (250, 100), the distance is 150, under
            // the default 300, so the part is placed; at (700, 100) the distance is 450 and the
            // else branch runs.
            if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                transform.Find("target").gameObject.SetActive(false);
                // The star effect is moved to where the part was dropped before the coroutine
                // shows it.
                transform.Find("star").position = transform.Find("target").position;
                if (CurrentComponents == "chair")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));
                    // The next part's entry is re-enabled only in OnComplete, so it appears after
                    // this 0.5 s fade, together with the voice clip for the placed part.
                    transform.Find("train/chair").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/fire_hydrant").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("trainseat");
                    });
                }
                else if (CurrentComponents == "fire_hydrant")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));
                    transform.Find("train/fire_hydrant").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/driving_seat").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("electricalcontrolcabinet");
                    });
                }
                else if (CurrentComponents == "driving_seat")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));
                    transform.Find("train/driving_seat").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/wheel").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("driverseat");
                    });
                }
                else if (CurrentComponents == "wheel")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));
                    transform.Find("train/wheel").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/pantograph").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("wheelsystem");
                    });
                }
                else if (CurrentComponents == "pantograph")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    // The last part hides the whole choose panel, so nothing else can be picked.
                    transform.Find("choose").gameObject.SetActive(false);
                    StartCoroutine(ShowParticalStar(1f));
                    transform.Find("train/pantograph").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlayVoice("pantograph");
                        // Each step runs in the previous step's OnComplete: the complete image
                        // fades in over 1.5 s, GameSucceed is set and lighting runs, the train
                        // slides to x 1300 in 2 s, the native ad and blue star show while bg fades
                        // over 3 s, and finally the ad is hidden and this object destroyed.
                        transform.Find("train/complete").GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() =>
                        {
                            GameSucceed = true;
                            transform.Find("lighting").gameObject.SetActive(true);
                            AudioManager.instance.PlaySound("power_ups_sound");
                            // The listener is attached once lighting has been activated and runs
                            // when its DOTweenPath finishes.
                            transform.Find("lighting").GetComponent<DOTweenPath>().onComplete.AddListener(() =>
                            {
                                transform.Find("lighting").gameObject.SetActive(false);
                                AudioManager.instance.PlaySound("track_train_sound");
                                transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1300, 2).SetEase(Ease.InSine).OnComplete(() =>
                                {
                                    AudioManager.instance.PlaySound("game_completion_sound");
                                    // The rect is the centered half of the screen: on a 1920x1080
                                    // screen it starts at x 480, y 270 and is 960 by 540.
                                    ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
                                    transform.Find("star_blue").gameObject.SetActive(true);
                                    transform.Find("bg").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                                    {
                                        gameObject.SetActive(false);
                                        ADManager.instance.HideNativeAd();
                                        Destroy(gameObject);
                                        transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                                    });
                                });
                            });
                        });
                    });
                }
                // Cleared only after a successful drop; the else branch below still uses the name
                // to re-show the entry.
                CurrentComponents = string.Empty;
            }
            else
            {
                // Missed drop: the part's entry reappears in choose and the target hides, ready
                // for a new pick.
                transform.Find("choose/" + CurrentComponents).gameObject.SetActive(true);
                transform.Find("target").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the star for showtime seconds, then hides it; each correct drop calls it with 1
    /// second.
    /// </summary>
    private IEnumerator ShowParticalStar(float showtime)
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(showtime);
        transform.Find("star").gameObject.SetActive(false);
    }
}
