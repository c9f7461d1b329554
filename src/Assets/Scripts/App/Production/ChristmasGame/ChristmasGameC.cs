/*
 * Runs a tap-to-advance delivery game on a scrolling road strip that GenerateRoadM builds under
 * the "roads" child. Each tap slides the roads 568 units over two seconds. From the fourth tap on,
 * it also plays the matching entries of the car and gift animation lists on the "car" and
 * "car_gift" animators. When a slide ends on a character entry, the game switches from tapping to
 * gift dragging, and dropping the requested gift near targetPos fades that request out and re-arms
 * tapping. The flags gamebegin and choosegift decide which half of Update runs, and the purple
 * gift ends the round and loads the Main scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChristmasGameC : MonoBehaviour
{
    /// <summary>
    /// Number of taps so far; tap n, for n above 3, plays list entry n - 4, so the first three taps
    /// only scroll the roads.
    /// </summary>
    private int currnetAnimation;
    /// <summary>
    /// The same list object GenerateRoadM fills in Awake, with two entries per 1136-wide road, one
    /// for each 568-unit slide.
    /// </summary>
    private List<string> carAnimation = new List<string>();
    private List<string> giftAnimation = new List<string>();
    /// <summary>
    /// True while waiting for a tap; cleared as each slide starts, set again when a slide ends on a
    /// non-character entry or a correct gift is dropped.
    /// </summary>
    private bool gamebegin = true;
    /// <summary>
    /// True while a character waits for its gift; only then does Update handle picking up and
    /// dropping gifts.
    /// </summary>
    private bool choosegift = false;
    /// <summary>
    /// Name of the gift last picked up, compared with targetGift on release.
    /// </summary>
    private string currentTarget = string.Empty;
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Largest anchored-position distance from targetPos at which a released gift counts as dropped
    /// on the target.
    /// </summary>
    private float distanceThreshold = 200;
    /// <summary>
    /// Gift the current character asks for, set when a slide stops at that character.
    /// </summary>
    private string targetGift = string.Empty;
    private Vector2 targetfinalPos = Vector2.zero;
    /// <summary>
    /// Gift object hidden while it is dragged; shown again after a miss or a wrong gift, left
    /// hidden after a correct drop.
    /// </summary>
    private Transform pickedGift;

    private void Start()
    {
        // Read in Start, after GenerateRoadM.Awake has filled both lists; they have the same
        // length, so one index serves both animators.
        carAnimation = transform.Find("roads").GetComponent<GenerateRoadM>().GetcarAnimationStr();
        giftAnimation = transform.Find("roads").GetComponent<GenerateRoadM>().GetCarGiftAnimationStr();
        // Point that the dragged image's anchored position is measured against on release.
        targetPos = transform.Find("targetPos").GetComponent<RectTransform>().anchoredPosition;
        AudioManager.instance.PlayChristmasBGMusic();
        AudioManager.instance.PlaySound("track_train_sound");
        // Going back shows an interstitial ad, then loads the Main scene.
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });
    }

    private void Update()
    {
        if (gamebegin)
        {
            // GetMouseButton is true on every frame the button is held, but gamebegin is cleared
            // at once, so one press starts one slide; holding on starts the next slide only after
            // the last one re-arms tapping.
            if (Input.GetMouseButton(0))
            {
                currnetAnimation += 1;
                gamebegin = false;

                // Example: on the fourth tap currnetAnimation is 4, and both animators cross-fade
                // to entry 0.
                if (currnetAnimation > 3)
                {
                    transform.Find("car").GetComponent<Animator>().CrossFade(carAnimation[currnetAnimation - 4], 0.01f);
                    transform.Find("car_gift").GetComponent<Animator>().CrossFade(giftAnimation[currnetAnimation - 4], 0.01f);

                    // Road segments add "cave" in pairs, so the cave overlay slides 568 units on
                    // each of the two cave entries and once more on the entry after them; that
                    // third slide's callback hides it and puts it back at x 568 for the next cave.
                    if (carAnimation[currnetAnimation - 4] == "cave")
                    {
                        transform.Find("cave").gameObject.SetActive(true);
                        transform.Find("cave").GetComponent<RectTransform>().DOAnchorPosX(transform.Find("cave").GetComponent<RectTransform>().anchoredPosition.x - 568, 2).SetEase(Ease.Linear);
                    }
                    else
                    if (currnetAnimation > 4 && carAnimation[currnetAnimation - 5] == "cave")
                    {
                        transform.Find("cave").GetComponent<RectTransform>().DOAnchorPosX(transform.Find("cave").GetComponent<RectTransform>().anchoredPosition.x - 568, 2).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            transform.Find("cave").gameObject.SetActive(false);
                            transform.Find("cave").GetComponent<RectTransform>().anchoredPosition = new Vector2(568, 0);
                        });
                    }
                }

                AudioManager.instance.PlaySound("truck_sound2");
                // Slides the whole strip by half a road width; the callback decides, once the
                // slide has ended, whether the car stopped at a character.
                transform.Find("roads").GetComponent<RectTransform>().DOAnchorPosX(transform.Find("roads").GetComponent<RectTransform>().anchoredPosition.x - 568, 2).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // Each character name maps to one gift; Instantiate names its road "(Clone)",
                    // and the "demand" image inside fades in to show the request.
                    if (currnetAnimation > 3)
                    {
                        if (carAnimation[currnetAnimation - 4] == "whiteboy")
                        {
                            choosegift = true;
                            targetGift = "gift_yellow";

                            transform.Find("roads/whiteboyroad(Clone)/demand").GetComponent<Image>().DOFade(1, 0.5f);
                            AudioManager.instance.PlaySound("christmas_train_home");
                        }
                        else
                        if (carAnimation[currnetAnimation - 4] == "whitegirl")
                        {
                            choosegift = true;
                            targetGift = "gift_blue";

                            transform.Find("roads/whitegirlroad(Clone)/demand").GetComponent<Image>().DOFade(1, 0.5f);
                            AudioManager.instance.PlaySound("christmas_train_home");
                        }
                        else
                        if (carAnimation[currnetAnimation - 4] == "browngirl")
                        {
                            choosegift = true;
                            targetGift = "gift_orange";

                            transform.Find("roads/browngirlroad(Clone)/demand").GetComponent<Image>().DOFade(1, 0.5f);
                            AudioManager.instance.PlaySound("christmas_train_home");
                        }
                        else
                        if (carAnimation[currnetAnimation - 4] == "blackboy")
                        {
                            choosegift = true;
                            targetGift = "gift_green";

                            transform.Find("roads/blackboyroad(Clone)/demand").GetComponent<Image>().DOFade(1, 0.5f);
                            AudioManager.instance.PlaySound("christmas_train_home");
                        }
                        else
                        if (carAnimation[currnetAnimation - 4] == "kolaboy")
                        {
                            choosegift = true;
                            targetGift = "gift_purple";

                            transform.Find("roads/kolaroad(Clone)/demand").GetComponent<Image>().DOFade(1, 0.5f);
                            AudioManager.instance.PlaySound("christmas_train_home");
                        }
                        else
                        {
                            // Any other entry, such as normal, low or cave, re-arms tapping at
                            // once.
                            gamebegin = true;
                        }
                    }
                    else
                    {
                        gamebegin = true;
                    }
                });
            }
        }

        if (choosegift)
        {
            if (Input.GetMouseButton(0))
            {
                // While a gift is held, the "target" image follows the pointer; ScreenToWorldPoint
                // gives a z value too, so the local z is reset to 0 afterwards.
                if (transform.Find("target").gameObject.activeSelf)
                {
                    transform.Find("target").position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0);
                }
                else
                {
                    // A raycast with a zero direction only tests colliders at the pointer's point,
                    // so it finds the gift under the press.
                    Vector2 mousePos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
                    RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);

                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject.tag == "christmasgame")
                        {
                            // pickedGift is set for any collider with this tag, even one whose
                            // name matches none of the five gifts below.
                            pickedGift = hit.collider.transform;

                            // For a known gift, the target image takes its sprite and place, the
                            // real gift is hidden, and its name is kept for the drop check.
                            if (hit.collider.gameObject.name == "gift_blue")
                            {
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").position = hit.collider.transform.position;
                                transform.Find("target").gameObject.SetActive(true);
                                hit.collider.gameObject.SetActive(false);
                                currentTarget = "gift_blue";
                            }
                            else
                            if (hit.collider.gameObject.name == "gift_yellow")
                            {
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").position = hit.collider.transform.position;
                                transform.Find("target").gameObject.SetActive(true);
                                hit.collider.gameObject.SetActive(false);
                                currentTarget = "gift_yellow";
                            }
                            else
                            if (hit.collider.gameObject.name == "gift_orange")
                            {
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").position = hit.collider.transform.position;
                                transform.Find("target").gameObject.SetActive(true);
                                hit.collider.gameObject.SetActive(false);
                                currentTarget = "gift_orange";
                            }
                            else
                            if (hit.collider.gameObject.name == "gift_purple")
                            {
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").position = hit.collider.transform.position;
                                transform.Find("target").gameObject.SetActive(true);
                                hit.collider.gameObject.SetActive(false);
                                currentTarget = "gift_purple";
                            }
                            else
                            if (hit.collider.gameObject.name == "gift_green")
                            {
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").position = hit.collider.transform.position;
                                transform.Find("target").gameObject.SetActive(true);
                                hit.collider.gameObject.SetActive(false);
                                currentTarget = "gift_green";
                            }
                        }
                    }
                }
            }

            // On release the target is always hidden; the drop succeeds only within
            // distanceThreshold of targetPos and with the requested gift.
            if (Input.GetMouseButtonUp(0))
            {
                transform.Find("target").gameObject.SetActive(false);
                if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                {
                    if (currentTarget != targetGift)
                    {
                        if (pickedGift != null)
                            pickedGift.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Correct drop: back to tapping; the gift stays hidden, because pickedGift
                        // is cleared instead of shown again.
                        choosegift = false;
                        gamebegin = true;
                        pickedGift = null;
                        HideDemand();
                    }
                }
                else
                {
                    if (pickedGift != null)
                        pickedGift.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Plays the success sound, fades out the request and the character on the road matching
    /// targetGift over one second, and shows the star.
    /// </summary>
    private void HideDemand()
    {
        AudioManager.instance.PlaySound("correct_prompt");

        switch (targetGift)
        {
            case "gift_yellow":
                transform.Find("roads/whiteboyroad(Clone)/demand").GetComponent<Image>().DOFade(0, 1);
                transform.Find("roads/whiteboyroad(Clone)/whiteboy").GetComponent<Image>().DOFade(0, 1);

                break;

            case "gift_blue":
                transform.Find("roads/whitegirlroad(Clone)/demand").GetComponent<Image>().DOFade(0, 1);
                transform.Find("roads/whitegirlroad(Clone)/whitegirl").GetComponent<Image>().DOFade(0, 1);
                break;

            case "gift_orange":
                transform.Find("roads/browngirlroad(Clone)/demand").GetComponent<Image>().DOFade(0, 1);
                transform.Find("roads/browngirlroad(Clone)/browngirl").GetComponent<Image>().DOFade(0, 1);

                break;

            case "gift_green":
                transform.Find("roads/blackboyroad(Clone)/demand").GetComponent<Image>().DOFade(0, 1);
                transform.Find("roads/blackboyroad(Clone)/blackboy").GetComponent<Image>().DOFade(0, 1);
                break;

            case "gift_purple":
                // The purple gift belongs to the last character; clearing gamebegin here undoes
                // the true set just before HideDemand was called, so no slide starts during the
                // ending.
                gamebegin = false;
                transform.Find("roads/kolaroad(Clone)/demand").GetComponent<Image>().DOFade(0, 1);
                transform.Find("roads/kolaroad(Clone)/kola_boy").GetComponent<Image>().DOFade(0, 1).OnComplete(() =>
                {
                    // The native ad covers the centre half of the screen: on a 1920x1080 screen
                    // the rect starts at (480, 270) and is 960x540.
                    ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
                    transform.Find("kolaAnimation").gameObject.SetActive(true);
                    AudioManager.instance.PlaySound("game_completion_sound");
                    transform.Find("snow").gameObject.SetActive(false);
                    // After the three-second bg fade, the ad is hidden and the Main scene loads.
                    transform.Find("bg").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                    {
                        ADManager.instance.HideNativeAd();
                        SceneManager.LoadScene("Main");
                    });
                });

                break;
        }

        StartCoroutine(showStar());
    }

    /// <summary>
    /// Shows the star object and hides it 1.5 seconds later; HideDemand starts it after every
    /// correct drop.
    /// </summary>
    private IEnumerator showStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }
}
