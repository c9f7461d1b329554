/*
 * A drag-and-drop puzzle in which the player builds a train by dragging parts from the "choose"
 * group onto matching slots under "train". A press on a tagged part copies its texture into the
 * single shared "target" image and hides the original. Holding the button moves "target" with the
 * pointer. On release, the drop is accepted if it lands near the slot; each accepted part fades in
 * its slot and reveals the next part. After the pantograph, a chain of tweens plays the lighting,
 * drives the train off, shows an ad, fades the background and destroys this object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class bulletassembly : MonoBehaviour
{
    /// <summary>
    /// Replaced on every grab; its pixel size sets both the sprite rect and the size of "target".
    /// </summary>
    private Texture2D ingredientTex;
    /// <summary>
    /// Joined with the part name to form the Resources path, e.g. "TrainAssembly/1_bullet/wheel".
    /// </summary>
    private string targetTexPath = "TrainAssembly/1_bullet/";
    /// <summary>
    /// The press branch sets this and the release branch reads it to choose which slot to reveal;
    /// it is cleared after each accepted drop.
    /// </summary>
    private string CurrentComponents = string.Empty;
    /// <summary>
    /// Set only once the final "complete" image has faded in; after that, releases skip all
    /// placement handling.
    /// </summary>
    private bool GameSucceed;
    /// <summary>
    /// Measured in anchored-position units. For example, target at (100,0) and slot at (350,0)
    /// gives 250, which is under 300, so the drop is accepted.
    /// </summary>
    public int distanceThreshold = 300;//合适的拖入距离阈值
    /// <summary>
    /// The anchored position of the slot for the part being dragged, recorded at grab time and
    /// compared on release.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Holds the anchored position of "target" so it can be written back with z set to 0.
    /// </summary>
    private Vector2 targetfinalPos = Vector2.zero;


    // Use this for initialization
    void Start()
    {
        //解决部分屏幕显示不完全问题
        transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;

        //退出
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Destroy takes effect at the end of the frame, so the transform used on the following
            // lines is still valid.
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");     //插屏广告
            this.gameObject.SetActive(false);
            Destroy(this.gameObject);
            // Restores the Expand match mode that Start replaced with Shrink.
            transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        });

        AudioManager.instance.PlayVoice("highspeedbullettrain");//游戏开始

        // The hint appears only when both TipsManager checks return true.
        if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel3puzzlegame())
        {
            transform.Find("tip").gameObject.SetActive(true);
            transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("choose").GetComponent<RectTransform>().anchoredPosition;
            // The hint moves from the parts area to the train over 2 seconds and repeats forever
            // (-1 loops) until the first press kills it.
            transform.Find("tip").DOMove(transform.Find("train").position, 2).SetLoops(-1);
        }
    }

    // Update is called once per frame
    void Update()
    {

        // This is true on every frame the button is held, so the block handles both the initial
        // grab and the dragging after it.
        if (Input.GetMouseButton(0))
        {
            // Any press hides the hint and stops its looping tween.
            transform.Find("tip").gameObject.SetActive(false);
            transform.Find("tip").GetComponent<RectTransform>().DOKill();
            // An active "target" means a part is already grabbed, so the pointer moves it instead
            // of grabbing a new one.
            if (transform.Find("target").gameObject.activeSelf)
            {
                // ScreenToWorldPoint gives the camera's depth, which is why z is reset to 0 just
                // below.
                transform.Find("target").position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0);
            }
            else
            {
                // A raycast with a zero direction acts as a point test under the pointer, so parts
                // need 2D colliders.
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                // Only objects tagged "traincomponent" are considered; a tagged object whose name
                // matches none of the five branches is ignored.
                if (hit2D.collider != null && hit2D.collider.gameObject.tag == "traincomponent")
                {
                    // The five branches are identical apart from the part name.
                    if (hit2D.collider.gameObject.name == "chair")
                    {
                        AudioManager.instance.PlayButtonSound();

                        CurrentComponents = "chair";
                        // The whole texture becomes a sprite with a centred pivot, and sizeDelta
                        // matches its pixel size so the dragged copy looks like the original.
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        // "target" starts exactly on the picked part so the grab does not jump.
                        transform.Find("target").position = hit2D.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        // Hiding the source makes it look lifted; a missed drop shows it again.
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        // The slot is looked up by the same name under "train", so each part needs
                        // a same-named child there.
                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;

                    }
                    else if (hit2D.collider.gameObject.name == "compressor_unit")
                    {
                        AudioManager.instance.PlayButtonSound();

                        CurrentComponents = "compressor_unit";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2D.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;

                    }

                    else if (hit2D.collider.gameObject.name == "driving_seat")
                    {
                        AudioManager.instance.PlayButtonSound();

                        CurrentComponents = "driving_seat";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2D.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;

                    }

                    else if (hit2D.collider.gameObject.name == "wheel")
                    {
                        AudioManager.instance.PlayButtonSound();

                        CurrentComponents = "wheel";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2D.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;

                    }

                    else if (hit2D.collider.gameObject.name == "pantograph")
                    {
                        AudioManager.instance.PlayButtonSound();

                        CurrentComponents = "pantograph";
                        ingredientTex = Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
                        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0, 0, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
                        transform.Find("target").position = hit2D.collider.transform.position;
                        transform.Find("target").gameObject.SetActive(true);
                        transform.Find("choose/" + CurrentComponents).gameObject.SetActive(false);

                        targetPos = transform.Find("train/" + CurrentComponents).GetComponent<RectTransform>().anchoredPosition;

                    }
                }


            }
        }

        // True only on the frame the button is released.
        if (Input.GetMouseButtonUp(0))
        {
            if (!GameSucceed)
            {
                // Compares the anchored position of "target" with the slot position recorded at
                // grab time.
                if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                {
                    // The star effect is placed where the part was dropped, before "target" is
                    // reused.
                    transform.Find("target").gameObject.SetActive(false);
                    transform.Find("star").position = transform.Find("target").position;

                    // Each branch plays the correct sound, shows the star for one second and fades
                    // the slot image to full opacity over 0.5 seconds.
                    if (CurrentComponents == "chair")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");
                        StartCoroutine(ShowParticalStar(1));

                        transform.Find("train/chair").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                        {
                            // The next part appears only after the fade ends, which fixes the
                            // order: chair, compressor_unit, driving_seat, wheel, pantograph.
                            transform.Find("choose/compressor_unit").gameObject.SetActive(true);
                            AudioManager.instance.PlayVoice("trainseat");
                        });

                    }
                    else if (CurrentComponents == "compressor_unit")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");
                        StartCoroutine(ShowParticalStar(1));

                        transform.Find("train/compressor_unit").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                        {
                            transform.Find("choose/driving_seat").gameObject.SetActive(true);
                            AudioManager.instance.PlayVoice("converter");
                        });

                    }
                    else if (CurrentComponents == "driving_seat")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");
                        StartCoroutine(ShowParticalStar(1));

                        transform.Find("train/driving_seat").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                        {
                            transform.Find("choose/wheel").gameObject.SetActive(true);
                            AudioManager.instance.PlayVoice("driverseat");
                        });

                    }
                    else if (CurrentComponents == "wheel")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");
                        StartCoroutine(ShowParticalStar(1));

                        transform.Find("train/wheel").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                        {
                            transform.Find("choose/pantograph").gameObject.SetActive(true);
                            AudioManager.instance.PlayVoice("wheelsystem");
                        });
                    }
                    else if (CurrentComponents == "pantograph")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");
                        // Hiding the whole "choose" group leaves nothing to grab once the last
                        // part is placed.
                        transform.Find("choose").gameObject.SetActive(false);
                        StartCoroutine(ShowParticalStar(1));

                        transform.Find("train/pantograph").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
                        {
                            AudioManager.instance.PlayVoice("pantograph");
                            // The "complete" image fades in over 2 seconds, and only then is the
                            // game marked as won.
                            transform.Find("train/complete").GetComponent<Image>().DOFade(1, 2).OnComplete(() =>
                            {
                                GameSucceed = true;

                                //光环特效
                                transform.Find("lighting").gameObject.SetActive(true);
                                AudioManager.instance.PlaySound("power_ups_sound");
                                // The rest of the sequence is queued on the lighting DOTweenPath's
                                // completion event.
                                transform.Find("lighting").GetComponent<DOTweenPath>().onComplete.AddListener(() =>
                                {
                                    transform.Find("lighting").gameObject.SetActive(false);
                                    // The train slides to anchored x = 1300 over 3 seconds with an
                                    // InSine ease, so it speeds up as it leaves.
                                    AudioManager.instance.PlaySound("track_train_sound");
                                    //火车行驶动画
                                    transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1300, 3, false).SetEase(Ease.InSine).OnComplete(() =>
                                    {

                                        transform.Find("star_blue").gameObject.SetActive(true);
                                        AudioManager.instance.PlaySound("game_completion_sound");
                                        // The ad rect is centred and half the screen in each axis;
                                        // on a 1920×1080 screen it is x=480, y=270, 960×540.
                                        ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));//显示广告
                                                                                                                                                                       //背景渐入,并回到游戏城镇界面
                                        transform.Find("bg").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                                        {
                                            // This repeats the return button's teardown, but hides
                                            // the native ad before destroying the object.
                                            this.gameObject.SetActive(false);
                                            ADManager.instance.HideNativeAd();//隐藏广告
                                            Destroy(this.gameObject);
                                            transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                                        });

                                    });
                                });
                            });
                        });
                    }

                    // Cleared after every accepted drop.
                    CurrentComponents = string.Empty;

                }
                else
                {
                    // On a miss, the part returns to its place in the "choose" group and the drag
                    // image is hidden.
                    transform.Find("choose/" + CurrentComponents).gameObject.SetActive(true);
                    transform.Find("target").gameObject.SetActive(false);
                }
            }
        }

    }
    /// <summary>
    /// Shows "star" for showtime seconds; every call here passes 1.
    /// </summary>
    IEnumerator ShowParticalStar(float showtime)
    {
        transform.Find("star").gameObject.SetActive(true);
        // A second call made while one is still waiting will still see the star hidden when the
        // first call's wait ends.
        yield return new WaitForSeconds(showtime);
        transform.Find("star").gameObject.SetActive(false);
    }

}
