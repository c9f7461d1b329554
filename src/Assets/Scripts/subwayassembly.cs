/*
 * Runs a drag-and-drop puzzle in which the player picks subway train parts from the "choose" panel
 * and drops them onto matching slots under "train", with each correct drop revealing the next part
 * in a fixed order. Update drives everything. While the button is held, it either moves the active
 * "target" image under the pointer or raycasts to pick up a tagged part, loading its texture and
 * recording the matching slot position. On release, it compares the target with that slot and
 * either fades the slot in or returns the part. CurrentComponents and targetPos carry the picked
 * part from press to release. After the last part, a chain of tween callbacks plays the finish
 * sequence, destroys the panel and restores the canvas match mode that Start changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class subwayassembly : MonoBehaviour
{
    /// <summary>
    /// Texture of the part being picked, loaded from Resources and turned into the dragged sprite.
    /// </summary>
    Texture2D ingredientTex;
    /// <summary>
    /// Resources folder prefix; the part name is appended, e.g. "TrainAssembly/5_subway/sofa".
    /// </summary>
    string targetTexPath = "TrainAssembly/5_subway/";
    /// <summary>
    /// Name of the part currently held. It is set on pick-up and cleared after a successful drop;
    /// after a failed drop it is kept and used to show that part's "choose" child again.
    /// </summary>
    string CurrentComponents = string.Empty;
    /// <summary>
    /// Largest anchored-position distance at which a drop counts as placed. For example, a drop at
    /// (100,0) with the slot at (350,0) is 250 away, under 300, so it is accepted.
    /// </summary>
    public int distanceThreshold = 300;
    /// <summary>
    /// targetPos is the slot position under "train" for the held part. targetfinalPos is scratch
    /// space for pinning the dragged image's z to 0.
    /// </summary>
    Vector2 targetPos = Vector2.zero, targetfinalPos = Vector2.zero;
    /// <summary>
    /// Set once the finished-train image has faded in; from then on, mouse release handling is
    /// skipped.
    /// </summary>
    bool GameSucceed;

    // Start is called before the first frame update
    void Start()
    {
        // Shrink mode holds only while this panel exists; both the return button and the finish
        // sequence set it back to Expand.
        transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            // Destroy takes effect after the current frame, so transform.parent is still reachable
            // on the next line.
            Destroy(gameObject);
            transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        });

        // The hint animation appears only when both TipsManager checks return true.
        if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel1puzzlegame())
        {
            transform.Find("tip").gameObject.SetActive(true);
            transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("choose").GetComponent<RectTransform>().anchoredPosition;
            // The hint loops from the choose panel to the train every 2 seconds until the first
            // press hides it and kills its tween.
            transform.Find("tip").DOMove(transform.Find("train").position, 2).SetLoops(-1);
        }


        AudioManager.instance.PlayVoice("subwaytrain");
    }

    // Update is called once per frame
    void Update()
    {
        // GetMouseButton is true on every frame the button is held, so this block runs
        // continuously during a drag.
        if (Input.GetMouseButton(0))
        {
            transform.Find("tip").gameObject.SetActive(false);
            transform.Find("tip").GetComponent<RectTransform>().DOKill();
            // An active target means a part is already held, so the press moves it instead of
            // picking another.
            if (transform.Find("target").gameObject.activeSelf)
            {
                // ScreenToWorldPoint also sets z from the camera; the next two lines keep x and y
                // but reset z to 0 so the image stays in the canvas plane.
                transform.Find("target").position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0);
            }
            else
            {
                // A zero-length ray acts as a point test at the pointer position.
                RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                // Only colliders tagged "traincomponent" can be picked up.
                if (hit2d.collider != null && hit2d.collider.gameObject.tag == "traincomponent")
                {
                    // All five branches match apart from the name. Adding a part needs a texture
                    // of that name in the Resources folder, plus same-named children under both
                    // "choose" and "train".
                    if (hit2d.collider.gameObject.name == "driving_seat")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "driving_seat";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        // The sprite covers the whole texture with a centred pivot, and the next
                        // line sizes the image to the texture's pixel size.
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        // The drag starts from where the part sat, and the part's original in the
                        // panel is hidden while it is held.
                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        // The slot position is captured at pick-up so the release test has
                        // something to compare against.
                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "electrical_control_cabinet")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "electrical_control_cabinet";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "monitoring")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "monitoring";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "sofa")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "sofa";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "route_sheet")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "route_sheet";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                }
            }
        }

        // Runs once on the frame the button is released.
        if (Input.GetMouseButtonUp(0) && !GameSucceed)
        {
            // A distance under distanceThreshold counts as correct placement; anything else sends
            // the part back.
            if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                transform.Find("target").gameObject.SetActive(false);
                // The star effect is moved to the drop point before ShowParticalStar turns it on.
                transform.Find("star").position = transform.Find("target").position;

                if (CurrentComponents == "driving_seat")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1));
                    // The slot image fades to full alpha over 0.5 s. Only when that ends does the
                    // voice play and the next part appear in the panel, so the order is enforced
                    // by these callbacks.
                    transform.Find("train/driving_seat").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlayVoice("driverseat");
                        transform.Find("choose/electrical_control_cabinet").gameObject.SetActive(true);
                    });
                }
                else if (CurrentComponents == "electrical_control_cabinet")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1));
                    transform.Find("train/electrical_control_cabinet").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlayVoice("powersupplyequipment");
                        transform.Find("choose/monitoring").gameObject.SetActive(true);
                    });
                }
                else if (CurrentComponents == "monitoring")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1));
                    transform.Find("train/monitoring").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlayVoice("surveillancecamera");
                        transform.Find("choose/sofa").gameObject.SetActive(true);
                    });
                }
                else if (CurrentComponents == "sofa")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1));
                    transform.Find("train/sofa").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/route_sheet").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("trainseat");
                    });
                }
                else if (CurrentComponents == "route_sheet")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    // The last part hides the whole choose panel, because nothing is left to pick.
                    transform.Find("choose").gameObject.SetActive(false);
                    StartCoroutine(ShowParticalStar(1));
                    transform.Find("train/route_sheet").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlayVoice("stationdisplayscreen");
                        // The completed-train image fades in over 1.5 s, and only then does
                        // GameSucceed become true.
                        transform.Find("train/complete").GetComponent<Image>().DOFade(1, 1.5f).OnComplete(() =>
                        {
                            GameSucceed = true;

                            transform.Find("introduction").gameObject.SetActive(true);

                            // The refuel image slides to x = 171 over 2 s before the lighting path
                            // starts.
                            transform.Find("introduction/refuel").GetComponent<RectTransform>().DOAnchorPosX(171, 2).SetEase(Ease.OutExpo).OnComplete(() =>
                            {
                                transform.Find("introduction/lighting").gameObject.SetActive(true);
                                AudioManager.instance.PlaySound("power_ups_sound");
                                // The train leaves only when the lighting object's DOTweenPath
                                // finishes.
                                transform.Find("introduction/lighting").GetComponent<DOTweenPath>().onComplete.AddListener(delegate
                                {
                                    transform.Find("introduction").gameObject.SetActive(false);
                                    AudioManager.instance.PlaySound("track_train_sound");
                                    // The train slides to x = 1300 over 2 s.
                                    transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1300, 2).SetEase(Ease.InSine).OnComplete(() =>
                                    {
                                        AudioManager.instance.PlaySound("game_completion_sound");
                                        transform.Find("star_blue").gameObject.SetActive(true);
                                        // The ad rectangle is centred at half the screen size. On
                                        // a 1920x1080 screen it is (480, 270, 960, 540).
                                        ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
                                        // The background fades in over 3 s, and then the panel
                                        // tears itself down, hides the ad and restores Expand
                                        // mode.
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
                    });
                }

                // The name is cleared after every accepted drop, including parts that have no
                // branch above.
                CurrentComponents = string.Empty;
            }
            else
            {
                // On a missed drop, the part reappears in the choose panel and the dragged copy is
                // hidden, so the player can try again.
                transform.Find("choose/" + CurrentComponents).gameObject.SetActive(true);
                transform.Find("target").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the star object for showtime seconds and then hides it. Every call in this class
    /// passes 1.
    /// </summary>
    IEnumerator ShowParticalStar(float showtime)
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(showtime);
        transform.Find("star").gameObject.SetActive(false);
    }
}
