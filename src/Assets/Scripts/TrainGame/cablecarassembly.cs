/*
 * A drag-and-drop puzzle that builds a cable car from parts, moving each part from a "choose"
 * panel onto its matching slot under "train". Update drives all input. A press either picks up a
 * tagged part by raycast or moves the shared "target" drag image with the pointer. A release
 * compares the target's anchored position with the slot's and either accepts the part or returns
 * it. Each accepted part fades in its slot and then reveals the next choice, so parts go in a
 * fixed order; after the last one, nested tween callbacks play the ending and destroy the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class cablecarassembly : MonoBehaviour
{
    /// <summary>
    /// Texture of the part being dragged, loaded from Resources; it supplies both the drag sprite
    /// and the drag image's pixel size.
    /// </summary>
    Texture2D ingredientTex;
    /// <summary>
    /// Set only in the final completion callback; once true, mouse releases are ignored.
    /// </summary>
    bool GameSucceed;

    /// <summary>
    /// Resource folder prefix; for example, joined with "pedestal" it loads
    /// "TrainAssembly/2_cablecar/pedestal".
    /// </summary>
    string targetTexPath = "TrainAssembly/2_cablecar/";
    /// <summary>
    /// Name of the part in hand, used as the resource name and as the child name under both
    /// "choose/" and "train/"; cleared after a successful drop.
    /// </summary>
    string CurrentComponents = string.Empty;

    /// <summary>
    /// Drop tolerance in anchored-position units; a drop at (100, 0) with the slot at (350, 0) is
    /// 250 away and is accepted.
    /// </summary>
    public int distanceThreshold = 300;

    /// <summary>
    /// Anchored position of the current part's slot, recorded when the part is picked up and
    /// compared on release.
    /// </summary>
    Vector2 targetPos = Vector2.zero;
    Vector2 targetfinalPos = Vector2.zero;

    void Start()
    {
        // The return button plays a click, requests an interstitial ad and removes the whole
        // puzzle.
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            Destroy(gameObject);
        });

        // The hint shows only when both TipsManager checks pass; it starts over the choose panel
        // and loops toward the train with no end until the first press.
        if(TipsManager.instance.GetisShowTips()&& TipsManager.instance.Getlevel4puzzlegame())
        {
            transform.Find("tip").gameObject.SetActive(true);
            transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("choose").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("tip").DOMove(transform.Find("train").position, 2f).SetLoops(-1);
        }

        AudioManager.instance.PlayVoice("mountaincablecar");
    }

    void Update()
    {
        // GetMouseButton is true on every frame the button is held, so this block runs every frame
        // of a drag, not just once.
        if (Input.GetMouseButton(0))
        {
            // Any press hides the hint and stops its looping tween.
            transform.Find("tip").gameObject.SetActive(false);
            transform.Find("tip").GetComponent<RectTransform>().DOKill();

            // An active target image means a drag is in progress, so it follows the pointer
            // instead of picking something new.
            if (transform.Find("target").gameObject.activeSelf)
            {
                transform.Find("target").position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // ScreenToWorldPoint carries the camera's depth into z; reading the anchored
                // position back and writing it with z = 0 keeps the image flat on the canvas.
                targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0f);
            }
            else
            {
                // A raycast with a zero direction acts as a point test under the pointer.
                RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit2d.collider != null && hit2d.collider.gameObject.tag == "traincomponent")
                {
                    // The five branches differ only in the part name; each builds a centre-pivoted
                    // sprite sized to the texture, puts the drag image over the clicked part, and
                    // hides that part in the choose panel.
                    if (hit2d.collider.gameObject.name == "pedestal")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "pedestal";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);

                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);

                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        // The slot's anchored position is what the release check measures against.
                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "cable_car_seat")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "cable_car_seat";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);

                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);

                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "handrail")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "handrail";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);

                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);

                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "door_control")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "door_control";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);

                        transform.Find("target").position = hit2d.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);

                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;
                    }
                    else if (hit2d.collider.gameObject.name == "flagpole")
                    {
                        AudioManager.instance.PlayButtonSound();
                        CurrentComponents = "flagpole";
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

        // GetMouseButtonUp is true only on the release frame; the check runs once per release
        // until the game is won.
        if (Input.GetMouseButtonUp(0)&& !GameSucceed)
        {
            // Uses the target's anchored position from the last drag frame.
            if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                transform.Find("target").gameObject.SetActive(false);
                // The star is moved to the drop point before ShowParticalStar makes it visible.
                transform.Find("star").position = transform.Find("target").position;

                // The order is pedestal, cable_car_seat, handrail, door_control, flagpole: each
                // slot fades to full alpha over 0.5 s, and its callback then reveals the next part
                // and plays a voice line.
                if(CurrentComponents == "pedestal")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));

                    transform.Find("train/pedestal").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(()=> 
                    {
                        transform.Find("choose/cable_car_seat").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("wheelsystem");
                    });
                }
                else if (CurrentComponents == "cable_car_seat")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));

                    transform.Find("train/cable_car_seat").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/handrail").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("cabin");
                    });
                }
                else if (CurrentComponents == "handrail")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));

                    transform.Find("train/handrail").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/door_control").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("passengerhandrail");
                    });
                }
                else if (CurrentComponents == "door_control")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    StartCoroutine(ShowParticalStar(1f));

                    transform.Find("train/door_control").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        transform.Find("choose/flagpole").gameObject.SetActive(true);
                        AudioManager.instance.PlayVoice("passengerrailing");
                    });
                }
                else if (CurrentComponents == "flagpole")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    // The flagpole is the last part, so the whole choice panel is hidden.
                    transform.Find("choose").gameObject.SetActive(false);
                    StartCoroutine(ShowParticalStar(1f));

                    transform.Find("train/flagpole").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlayVoice("onboardequipment");

                        // The completed image fades in over 1.5 s, and only then is GameSucceed
                        // set, so releases during these fades are still checked.
                        transform.Find("train/complete").GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() =>
                        {
                            GameSucceed = true;
                            transform.Find("lighting").gameObject.SetActive(true);
                            AudioManager.instance.PlaySound("power_ups_sound");

                            // The train's exit waits for the lighting path's completion event
                            // rather than a fixed delay.
                            transform.Find("lighting").GetComponent<DOTweenPath>().onComplete.AddListener(()=> 
                            {
                                transform.Find("lighting").gameObject.SetActive(false);
                                AudioManager.instance.PlaySound("track_train_sound");

                                // The train slides to a fixed anchored position over 2 s, easing
                                // in.
                                transform.Find("train").GetComponent<RectTransform>().DOAnchorPos(new Vector2(1271f, 738f), 2f).SetEase(Ease.InSine).OnComplete(() =>
                                {
                                    AudioManager.instance.PlaySound("game_completion_sound");
                                    transform.Find("star_blue").gameObject.SetActive(true);

                                    // The ad rectangle covers the central half of the screen; on
                                    // 1920x1080 it is x 480, y 270, 960 by 540.
                                    ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));

                                    // After a 3 s background fade, the ad is hidden and the puzzle
                                    // object is removed.
                                    transform.Find("bg").GetComponent<Image>().DOFade(1f, 3f).OnComplete(() =>
                                    {
                                        gameObject.SetActive(false);
                                        ADManager.instance.HideNativeAd();
                                        Destroy(gameObject);
                                    });
                                });
                            });
                        });
                    });
                }

                // Clearing the name means the next press starts a fresh pick.
                CurrentComponents = string.Empty;
            }
            else
            {
                // On a missed drop, the part reappears in the choose panel and the drag image is
                // hidden so it can be tried again.
                transform.Find("choose/" + CurrentComponents).gameObject.SetActive(true);
                transform.Find("target").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the star for showtime seconds, then hides it; each call hides the star after its own
    /// delay.
    /// </summary>
    IEnumerator ShowParticalStar(float showtime)
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(showtime);
        transform.Find("star").gameObject.SetActive(false);
    }
}
