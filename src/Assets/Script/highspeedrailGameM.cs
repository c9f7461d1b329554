/*
 * Runs a train scene in which the player drags one of four items (book, hamburger, music, game)
 * onto a person and watches a timed reaction, while a four-step progress bar fills and finally
 * leads back to the Main scene. Update follows the pointer: pressing over a collider tagged
 * traingame copies that item into the shared target image and records it in currentTarget.
 * Releasing near the person plays the matching reaction. currentTarget is emptied while a reaction
 * runs and restored when its tween completes, and CompleteSteps lets each item advance the bar
 * once. The game item instead opens the choosegame panel, whose buttons spawn sub-games over the
 * Canvas and whose quit button records that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class highspeedrailGameM : MonoBehaviour
{
    /// <summary>
    /// Person's resting anchored position, read once in Start; a drop counts when the dragged image
    /// ends within distanceThreshold of it, so moving the person later does not move the drop zone.
    /// </summary>
    Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Scratch value holding the target's anchored position between moving it to the pointer and
    /// applying the hand offset.
    /// </summary>
    Vector2 finaltarget = Vector2.zero;
    /// <summary>
    /// Folder prefix for the person textures; the reaction code appends "book", "game" or "normal"
    /// to it, and Start swaps it when iswhiteboy is set.
    /// </summary>
    string personTexPath = "TrainGame/personbg/4_whitegirl/";
    /// <summary>
    /// Drop radius in anchored UI units, compared with Vector2.Distance on release.
    /// </summary>
    public int distanceThreshold = 200;
    public bool iswhiteboy = true;
    private Texture2D personTex;
    /// <summary>
    /// Item being held or last dropped. It is set to string.Empty while a reaction tween runs,
    /// which makes every pick branch and every drop branch skip, and the tween's callback restores
    /// it. The same string is the key stored in CompleteSteps.
    /// </summary>
    string currentTarget = "book";

    string trackgameprefabPath = "TrackGame/GamePrefab/PuzzleGame";
    string drivegameprefabPath = "DriveGame/GamePrefab/";
    string trainAssemblyprefabPath = "TrainAssembly/GamePrefab/";

    /// <summary>
    /// Set when the game reaction finishes and choosegame opens; while true, Update ignores
    /// presses. The quit button clears it.
    /// </summary>
    private bool GameisEnd;

    /// <summary>
    /// Items whose reaction has already advanced the progress bar. Because there are four distinct
    /// item names and each is added once, ShowStep is called at most four times.
    /// </summary>
    List<string> CompleteSteps = new List<string>();

    void Start()
    {
        if(iswhiteboy)
        {
            personTexPath = "TrainGame/personbg/3_whiteboy/";
        }

        // Each sub-game button loads a prefab from Resources, parents it under the scene's Canvas,
        // zeroes both offsets so it stretches over its anchors, resets scale and position, and
        // then requests an interstitial ad. The spawned game sits on top of this scene rather than
        // replacing it.
        transform.Find("choosegame/trickgame").GetComponent<Button>().onClick.AddListener(delegate {
            //跳转trackgame
            AudioManager.instance.PlayButtonSound();

            GameObject game = Resources.Load(trackgameprefabPath) as GameObject;
            game = GameObject.Instantiate(game);
            game.transform.SetParent(GameObject.Find("Canvas").transform);
            game.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            game.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            game.transform.localScale = new Vector3(1, 1, 1);
            game.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });

        transform.Find("choosegame/drivegame").GetComponent<Button>().onClick.AddListener(delegate {
            //跳转drivegame
            AudioManager.instance.PlayButtonSound();
            GameObject game = Resources.Load(drivegameprefabPath + "highspeedrail") as GameObject;
            game = GameObject.Instantiate(game);
            game.transform.SetParent(GameObject.Find("Canvas").transform);
            game.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            game.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            game.transform.localScale = new Vector3(1, 1, 1);
            game.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            // Renamed so the instance does not keep the "(Clone)" suffix that Instantiate adds.
            game.name = "highspeedrail";
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });

        transform.Find("choosegame/puzzlegame").GetComponent<Button>().onClick.AddListener(delegate {
            //跳转trainAssemblygame
            AudioManager.instance.PlayButtonSound();

            GameObject game = Resources.Load(trainAssemblyprefabPath + "highspeedtrain") as GameObject;
            game = GameObject.Instantiate(game);
            game.transform.SetParent(GameObject.Find("Canvas").transform);
            game.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            game.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            game.transform.localScale = new Vector3(1, 1, 1);
            game.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });

        // Closing choosegame is what records the game item: currentTarget is still "game" at this
        // point, so the first close fills a step, and clearing GameisEnd lets Update accept
        // presses again.
        transform.Find("choosegame/btn_quit").GetComponent<Button>().onClick.AddListener(delegate {
            AudioManager.instance.PlayButtonSound();
            transform.Find("choosegame").gameObject.SetActive(false);

            if(!CompleteSteps.Contains(currentTarget))
            {
                ShowStep();
                CompleteSteps.Add(currentTarget);
            }
            GameisEnd = false;
        });

        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate {
            //返回父场景
            AudioManager.instance.PlayButtonSound();

            //插屏广告
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            // LoadScene in its default single mode replaces this scene.
            SceneManager.LoadScene("Main");
        });

        targetPos = transform.Find("person").GetComponent<RectTransform>().anchoredPosition;

        if(TipsManager.instance.GetisShowTips())
        {
            // Instantiated copies carry the "(Clone)" suffix; the name picks which TipsManager
            // level flag controls the hint, and any other name shows no hint.
            if (gameObject.name == "highspeedrailATB(Clone)")
            {
                if (TipsManager.instance.Getlevel1traingame())
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    // SetLoops(-1) repeats the slide to (-175, -70) without end; the first press
                    // in Update hides the hint and kills this tween.
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-175f, -70f), 2f).SetLoops(-1);
                }
            }
            else if (gameObject.name == "highspeedrailBTA(Clone)")
            {
                if (TipsManager.instance.Getlevel2traingame())
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-175f, -70f), 2f).SetLoops(-1);
                }
            }
        }
    }

    void Update()
    {
        {
            // Presses are handled only while the choose panel is closed; the release block below
            // runs regardless.
            if(!GameisEnd)
            {
                if (Input.GetMouseButton(0))
                {
                    transform.Find("tip").gameObject.SetActive(false);
                    transform.Find("tip").GetComponent<RectTransform>().DOKill();
                    // The target image is active only while an item is being dragged, so this
                    // branch follows the pointer and the else branch tries to pick an item.
                    if (transform.Find("target").gameObject.activeSelf)
                    {
                        // Moves the image to the pointer in world space, reads back its anchored
                        // position and shifts it by (-100, +100); for example a pointer at
                        // anchored (300, 200) places the image at (200, 300), keeping the pointer
                        // at a fixed corner of the hand.
                        transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        finaltarget = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                        //固定拖拽手的锚点为左上
                        transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(finaltarget.x - 100f, finaltarget.y + 100f, 0f);
                    }
                    else
                    {
                        // A ray with zero direction tests only the collider under the pointer.
                        var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                        if (hit.collider != null && hit.collider.gameObject.tag == "traingame")
                        {
                            // The image is moved onto the touched object even when no branch below
                            // activates it, so a later release is measured from this position.
                            transform.Find("target").position = hit.collider.transform.position;

                            // The non-empty check blocks picking while a reaction plays. Each
                            // branch copies the item's sprite and size into the drag image, shows
                            // it, and names the held item.
                            if (hit.collider.gameObject.name == "game" && currentTarget != string.Empty)
                            {
                                AudioManager.instance.PlayButtonSound();
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                                transform.Find("target").gameObject.SetActive(true);
                                currentTarget = "game";
                            }
                            else if (hit.collider.gameObject.name == "hamburger" && currentTarget != string.Empty)
                            {
                                AudioManager.instance.PlayButtonSound();
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                                transform.Find("target").gameObject.SetActive(true);
                                currentTarget = "hamburger";
                            }
                            else if (hit.collider.gameObject.name == "music" && currentTarget != string.Empty)
                            {
                                AudioManager.instance.PlayButtonSound();
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                                transform.Find("target").gameObject.SetActive(true);
                                currentTarget = "music";
                            }
                            else if (hit.collider.gameObject.name == "book" && currentTarget != string.Empty)
                            {
                                AudioManager.instance.PlayButtonSound();
                                transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                                transform.Find("target").gameObject.SetActive(true);
                                currentTarget = "book";
                            }
                        }
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Hidden on every release, hit or miss, which also ends the drag state tested
                // above.
                transform.Find("target").gameObject.SetActive(false);
                // Measured from the image's last position; e.g. with targetPos (0, -50) a drop at
                // (120, -50) is 120 away and counts, while one at (250, -50) is 250 away and does
                // not.
                if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                {
                    // After a hit the image is parked at the anchored origin.
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

                    if (currentTarget == "book")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");

                        // Sprite.Create below wraps the whole texture in a new sprite with a
                        // centred pivot.
                        personTex = Resources.Load(personTexPath + "book") as Texture2D;
                        transform.Find("person").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("person/eye").gameObject.SetActive(true);
                        // Emptying currentTarget locks picking and dropping until the callback
                        // restores it.
                        currentTarget = string.Empty;

                        // The eye fade runs for 3 seconds and acts as the timer for how long the
                        // book face shows; its callback swaps back to the normal texture.
                        transform.Find("person/eye").GetComponent<Image>().DOFade(1f, 3f).OnComplete(delegate
                        {
                            personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                            transform.Find("person").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                            transform.Find("person/eye").gameObject.SetActive(false);
                            currentTarget = "book";

                            // Only the first book reaction advances the progress bar.
                            if(!CompleteSteps.Contains(currentTarget))
                            {
                                ShowStep();
                                CompleteSteps.Add(currentTarget);
                            }
                        });
                    }
                    else if (currentTarget == "hamburger")
                    {
                        AudioManager.instance.PlaySound("eat_sound");

                        // Switches the mouth animator to its eat state with a 0.1 second blend.
                        transform.Find("person/mouth").GetComponent<Animator>().CrossFade("eat", 0.1f);
                        currentTarget = string.Empty;
                        // The linear mouth fade acts as a 3-second timer for the eat animation,
                        // after which the animator blends back to normal.
                        transform.Find("person/mouth").GetComponent<Image>().DOFade(1f, 3f).SetEase(Ease.Linear).OnComplete(delegate
                        {
                            transform.Find("person/mouth").GetComponent<Animator>().CrossFade("normal", 0.1f);
                            currentTarget = "hamburger";

                            if(!CompleteSteps.Contains(currentTarget))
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
                        transform.Find("person/music/note").gameObject.SetActive(true);
                        // Two chained fades: 1 second to bring in the music image, then 3 seconds
                        // holding it opaque while the note is shown.
                        transform.Find("person/music").GetComponent<Image>().DOFade(1f, 1f).OnComplete(delegate
                        {
                            transform.Find("person/music").GetComponent<Image>().DOFade(1f, 3f).OnComplete(delegate {
                                transform.Find("person/music/note").gameObject.SetActive(false);
                                // Alpha goes back to 0 so the next music reaction fades in from
                                // transparent again.
                                transform.Find("person/music").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                currentTarget = "music";

                                if(!CompleteSteps.Contains(currentTarget))
                                {
                                    ShowStep();
                                    CompleteSteps.Add(currentTarget);
                                }
                            });
                        });
                    }
                    else if(currentTarget == "game")
                    {
                        AudioManager.instance.PlaySound("correct_prompt");

                        personTex = Resources.Load(personTexPath + "game") as Texture2D;
                        transform.Find("person").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("person/eye").gameObject.SetActive(true);
                        currentTarget = string.Empty;

                        transform.Find("person/eye").GetComponent<Image>().DOFade(1f, 3f).OnComplete(delegate
                        {
                            personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                            transform.Find("person").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                            transform.Find("person/eye").gameObject.SetActive(false);

                            transform.Find("choosegame").gameObject.SetActive(true);
                            currentTarget = "game";
                            GameisEnd = true;
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the closing animation and a native ad centred over half the screen, e.g. on a
    /// 1920x1080 screen the rect is (480, 270, 960, 540); after time seconds it hides the ad and
    /// loads Main.
    /// </summary>
    IEnumerator ShowKolaAnimation(float time)//执行流程结束，展示可拉page界面
    {
        transform.Find("kolaAnimation").gameObject.SetActive(true);

        ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f,
                                       Screen.width / 2f, Screen.height / 2f));
        
        yield return new WaitForSeconds(time);

        ADManager.instance.HideNativeAd();
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Fills the first step, in order 1 to 4, whose filling is still fully transparent, and marks
    /// it with the star. The alpha test is exact, so a filling counts as taken once its fade lifts
    /// it above 0. When all four are filled the call does nothing.
    /// </summary>
    private void ShowStep()
    {
        if(transform.Find("steps/step1/filling").GetComponent<Image>().color.a == 0)
        {
            transform.Find("steps/step1/filling").GetComponent<Image>().DOFade(1f, 0.5f);
            // The star takes the filling's world x and y with z forced to 0.
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step1/filling").transform.position.x, transform.Find("steps/step1/filling").transform.position.y, 0f);
            StartCoroutine(showStar());
        }
        else if(transform.Find("steps/step2/filling").GetComponent<Image>().color.a == 0)
        {
            transform.Find("steps/step2/filling").GetComponent<Image>().DOFade(1f, 0.5f);
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step2/filling").transform.position.x, transform.Find("steps/step2/filling").transform.position.y, 0f);
            StartCoroutine(showStar());
        }
        else if (transform.Find("steps/step3/filling").GetComponent<Image>().color.a == 0)
        {
            transform.Find("steps/step3/filling").GetComponent<Image>().DOFade(1f, 0.5f);
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step3/filling").transform.position.x, transform.Find("steps/step3/filling").transform.position.y, 0f);
            StartCoroutine(showStar());
        }
        else if (transform.Find("steps/step4/filling").GetComponent<Image>().color.a == 0)
        {
            // The last step moves the star but does not start showStar; once its 0.5 second fade
            // completes it plays the completion sound and starts the 3-second closing sequence.
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step4/filling").transform.position.x, transform.Find("steps/step4/filling").transform.position.y, 0f);
            transform.Find("steps/step4/filling").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(delegate {
                StartCoroutine(ShowKolaAnimation(3f));
                AudioManager.instance.PlaySound("gamecomplete");
            });
        }
    }

    /// <summary>
    /// Shows the star, already moved onto the step, for 1.5 seconds and hides it again.
    /// </summary>
    IEnumerator showStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }
}
