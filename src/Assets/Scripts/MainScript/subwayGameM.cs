/*
 * Runs a Unity scene where the player drags one of four items (book, drink, music, game) onto a
 * character and watches a short reaction. Update picks an item under the pointer, drags a copy of
 * it, and on release checks whether the copy landed near the character. currentTarget holds the
 * chosen item, and it is cleared while a reaction plays so that new picks are ignored. The first
 * finished reaction for each item lights the next step slot through ShowStep, and the fourth slot
 * ends the scene. The game item instead opens a mini-game chooser that blocks input, and closing
 * the chooser counts that item's step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class subwayGameM : MonoBehaviour
{
    /// <summary>
    /// True while the mini-game chooser is open: Update then skips picking and dragging until the
    /// quit button sets it back to false.
    /// </summary>
    private bool GameisEnd;

    /// <summary>
    /// 3_whiteboy Texture
    /// </summary>
    private Texture2D personTex;

    /// <summary>
    /// Anchored position of the character, read once in Start, that a drop is measured against.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Scratch value used only inside the drag step of Update.
    /// </summary>
    private Vector2 finaltarget = Vector2.zero;

    //3_whiteboy Texture path
    private string personTexPath = "TrainGame/personbg/3_whiteboy/";

    /// <summary>
    /// Drop radius in anchored units; a release counts only when the dragged copy ends closer than
    /// this to targetPos, e.g. 150 units away counts, 250 does not.
    /// </summary>
    public int distanceThreshold = 200;

    //当前拖动的物品
    private string currentTarget = "book";
    /// <summary>
    /// 小游戏prefab的路径
    /// </summary>
    private string trackgameprefabPath = "TrackGame/GamePrefab/PuzzleGame";

    /// <summary>
    /// Folder path; the drive button appends "subway" to it before loading.
    /// </summary>
    private string drivegameprefabPath = "DriveGame/GamePrefab/"; //驾驶游戏

    /// <summary>
    /// Folder path; the assembly button also appends "subway".
    /// </summary>
    private string trainAssemblyprefabPath = "TrainAssembly/GamePrefab/"; //小火车组合

    //保存示范过的任务
    private System.Collections.Generic.List<string> CompleteSteps = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Wires every button once and stores the character's position; Update depends on targetPos,
    /// which is set here.
    /// </summary>
    void Start()
    {
        //点击发动小火车
        this.transform.Find("choosegame/trickgame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Loads the track puzzle prefab, places it under the scene's Canvas and stretches it
            // over the Canvas by zeroing both offsets; scale and position are then reset to
            // identity.
            GameObject prefab = Resources.Load(trackgameprefabPath) as GameObject;
            prefab = Instantiate(prefab);
            prefab.transform.SetParent(GameObject.Find("Canvas").transform);
            prefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            prefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            prefab.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            prefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            // The interstitial ad is requested after the mini-game has been placed.
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        //点击玩驾驶小火车
        this.transform.Find("choosegame/drivegame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Same placement as the track button, using the subway prefab from the drive folder.
            GameObject prefab = Resources.Load(drivegameprefabPath + "subway") as GameObject;
            prefab = Instantiate(prefab);
            prefab.transform.SetParent(GameObject.Find("Canvas").transform);
            prefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            prefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            prefab.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            prefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            // Instantiate names the copy with a "(Clone)" suffix; this sets it to the plain name.
            prefab.name = "subway";

            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        //点击组合小火车
        this.transform.Find("choosegame/puzzlegame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Same placement again, using the subway prefab from the assembly folder.
            GameObject prefab = Resources.Load(trainAssemblyprefabPath + "subway") as GameObject;
            prefab = Instantiate(prefab);
            prefab.transform.SetParent(GameObject.Find("Canvas").transform);
            prefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            prefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            prefab.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            prefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        //关闭小游戏
        this.transform.Find("choosegame/btn_quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Closing the chooser is what counts the game item: currentTarget is still "game"
            // here, because the game reaction set it back before opening the chooser.
            this.transform.Find("choosegame").gameObject.SetActive(false);

            if (!CompleteSteps.Contains(currentTarget))
            {
                ShowStep();
                CompleteSteps.Add(currentTarget);
            }

            // Turns pointer handling in Update back on.
            GameisEnd = false;
        });
        //返回
        this.transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Shows the ad, then loads the Main scene.
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });


        // Both "whiteboy" and "target" are direct children of this object, so their anchored
        // positions are compared in the same parent space.
        targetPos = this.transform.Find("whiteboy").GetComponent<RectTransform>().anchoredPosition;

        //是否展示提示
        if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel1traingame())
        {
            this.transform.Find("tip").gameObject.SetActive(true);
            // Loops forever (-1), moving the hint toward (-175, -70) over 2 seconds; Update hides
            // it and kills this tween on the first press.
            this.transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-175, -70), 2).SetLoops(-1);
        }
    }

    /// <summary>
    /// Runs each frame. While the button is held, it either drags the visible copy or picks a new
    /// item. On release, it hides the copy and runs the dropped item's reaction if the copy is
    /// close enough to the character.
    /// </summary>
    private void Update()
    {
        if (!GameisEnd && Input.GetMouseButton(0))
        {
            // Runs on every frame the button is held, not only on the first, so the hint stays
            // hidden once touched.
            this.transform.Find("tip").gameObject.SetActive(false);
            this.transform.Find("tip").GetComponent<RectTransform>().DOKill();
            //拖动
            if (this.transform.Find("target").gameObject.activeSelf)
            {
                // The copy snaps to the pointer's world point every frame, then gets shifted by
                // (-100, +100) in anchored space. The offset is applied to a fresh position each
                // frame, so it does not build up: a pointer at (300, 200) puts the copy at (200,
                // 300), up and left of the finger.
                this.transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                finaltarget = this.transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                // Writing anchoredPosition3D also sets z to 0, which drops the camera depth that
                // ScreenToWorldPoint puts into the position.
                this.transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(finaltarget.x - 100, finaltarget.y + 100, 0);
            }
            else
            {
                //点击
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                // A ray with a zero direction hits only colliders that contain the pointer point,
                // so this finds the item under the finger.
                if (hit.collider != null)
                {
                    if (hit.collider.gameObject.tag == "traingame")
                    {
                        // The copy moves to any tagged collider that is hit, even one whose name
                        // matches none of the four items below.
                        this.transform.Find("target").position = hit.collider.transform.position;
                        // Each branch copies the hit item's sprite and size onto the drag copy,
                        // shows it, and records the item's name. While currentTarget is empty,
                        // because a reaction is playing, none of the branches can run.
                        if (hit.collider.gameObject.name == "game" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            this.transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                            this.transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            this.transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "game";
                        }
                        else if (hit.collider.gameObject.name == "drink" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            this.transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                            this.transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            this.transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "drink";
                        }
                        else if (hit.collider.gameObject.name == "music" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            this.transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                            this.transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            this.transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "music";
                        }
                        else if (hit.collider.gameObject.name == "book" && currentTarget != string.Empty)
                        {
                            AudioManager.instance.PlayButtonSound();
                            this.transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                            this.transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                            this.transform.Find("target").gameObject.SetActive(true);
                            currentTarget = "book";
                        }
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Hides the copy on every release; the distance check below still reads the position
            // the copy was left at.
            this.transform.Find("target").gameObject.SetActive(false);
            if (Vector2.Distance(this.transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                //归位
                this.transform.Find("target").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);


                if (currentTarget == "book")//阅读
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    // Builds a sprite from the whole texture with its pivot at the centre,
                    // swapping the character's picture for the reading pose.
                    personTex = Resources.Load(personTexPath + "book") as Texture2D;
                    this.transform.Find("whiteboy").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    this.transform.Find("whiteboy/eye").gameObject.SetActive(true);
                    // Clearing currentTarget blocks new picks in Update until the callback
                    // restores it.
                    currentTarget = string.Empty;
                    // Used as a 3-second timer: when it completes, the normal picture comes back
                    // and the eye overlay is hidden.
                    this.transform.Find("whiteboy/eye").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                    {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        this.transform.Find("whiteboy").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        this.transform.Find("whiteboy/eye").gameObject.SetActive(false);
                        // Restoring the name both re-enables picking and gives the step check the
                        // right key, so each item lights a slot only the first time.
                        currentTarget = "book";

                        if (!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                    });

                }
                else if (currentTarget == "drink")//喝汽水
                {
                    AudioManager.instance.PlaySound("drink_sound");
                    // Blends the mouth animator into its drink state over 0.1 seconds.
                    this.transform.Find("whiteboy/mouth").GetComponent<Animator>().CrossFade("drink", 0.1f);
                    currentTarget = string.Empty;
                    this.transform.Find("whiteboy/straw").gameObject.SetActive(true);
                    // The juice slides down to y = -45 at an even speed over 5 seconds. On
                    // completion, the callback resets it to (0, -1.2) so the next drink starts
                    // full.
                    this.transform.Find("whiteboy/straw/drink/mask/juice").GetComponent<RectTransform>().DOAnchorPosY(-45, 5).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        this.transform.Find("whiteboy/straw").gameObject.SetActive(false);
                        this.transform.Find("whiteboy/mouth").GetComponent<Animator>().CrossFade("normal", 0.1f);
                        this.transform.Find("whiteboy/straw/drink/mask/juice").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1.2f);
                        currentTarget = "drink";

                        if (!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                    });
                }
                else if (currentTarget == "music")//音乐
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    currentTarget = string.Empty;
                    this.transform.Find("whiteboy/music/note").gameObject.SetActive(true);
                    // Fades the music image in over 1 second. The chained 3-second fade to the
                    // same alpha only holds it visible.
                    this.transform.Find("whiteboy/music").GetComponent<Image>().DOFade(1, 1).OnComplete(() =>
                    {
                        this.transform.Find("whiteboy/music").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                        {
                            this.transform.Find("whiteboy/music/note").gameObject.SetActive(false);
                            // Sets alpha to 0 so the next music drop fades in from transparent.
                            this.transform.Find("whiteboy/music").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                            currentTarget = "music";

                            if (!CompleteSteps.Contains(currentTarget))
                            {
                                ShowStep();
                                CompleteSteps.Add(currentTarget);
                            }
                        });
                    });
                }
                else if (currentTarget == "game")//打游戏
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    personTex = Resources.Load(personTexPath + "game") as Texture2D;
                    this.transform.Find("whiteboy").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    // Same pose swap and 3-second timer as the book reaction, using the game
                    // texture.
                    this.transform.Find("whiteboy/eye").gameObject.SetActive(true);
                    currentTarget = string.Empty;
                    this.transform.Find("whiteboy/eye").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                    {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        this.transform.Find("whiteboy").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        this.transform.Find("whiteboy/eye").gameObject.SetActive(false);
                        // Opens the chooser instead of recording a step; the quit button records
                        // the step later.
                        this.transform.Find("choosegame").gameObject.SetActive(true);
                        currentTarget = "game";

                        // Blocks dragging and picking until the chooser closes.
                        GameisEnd = true;
                    });
                }
            }
        }
    }

    /// <summary>
    /// 全部游戏完成显示动画
    /// </summary>
    /// <param name="time">显示时间</param>
    /// <returns></returns>
    private System.Collections.IEnumerator ShowKolaAnimation(float time)
    {
        // Shows the finishing animation and a native ad covering the middle quarter of the screen.
        // On a 1920x1080 screen, the rect starts at (480, 270) and measures 960 by 540. After time
        // seconds, the ad is hidden and Main is loaded.
        this.transform.Find("kolaAnimation").gameObject.SetActive(true);

        ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));

        yield return new WaitForSeconds(time);

        ADManager.instance.HideNativeAd();

        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// 显示完成的步骤
    /// </summary>
    private void ShowStep()
    {
        // A slot counts as empty only when its filling alpha is exactly 0. Slots are checked in
        // order, and the first empty one fades in over 0.5 seconds. When all four are filled,
        // nothing happens.
        if (this.transform.Find("steps/step1/filling").GetComponent<Image>().color.a == 0)
        {
            this.transform.Find("steps/step1/filling").GetComponent<Image>().DOFade(1, 0.5f);
            // Moves the star onto the slot being filled, with z forced to 0.
            this.transform.Find("star").transform.position = new Vector3(this.transform.Find("steps/step1/filling").transform.position.x, this.transform.Find("steps/step1/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if (this.transform.Find("steps/step2/filling").GetComponent<Image>().color.a == 0)
        {
            this.transform.Find("steps/step2/filling").GetComponent<Image>().DOFade(1, 0.5f);
            this.transform.Find("star").transform.position = new Vector3(this.transform.Find("steps/step2/filling").transform.position.x, this.transform.Find("steps/step2/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if (this.transform.Find("steps/step3/filling").GetComponent<Image>().color.a == 0)
        {
            this.transform.Find("steps/step3/filling").GetComponent<Image>().DOFade(1, 0.5f);
            this.transform.Find("star").transform.position = new Vector3(this.transform.Find("steps/step3/filling").transform.position.x, this.transform.Find("steps/step3/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if (this.transform.Find("steps/step4/filling").GetComponent<Image>().color.a == 0)
        {
            // The last slot gets no star. Once its fade completes, the finishing sequence starts
            // with a 3-second wait, and the completion sound plays.
            this.transform.Find("star").transform.position = new Vector3(this.transform.Find("steps/step4/filling").transform.position.x, this.transform.Find("steps/step4/filling").transform.position.y, 0);
            this.transform.Find("steps/step4/filling").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
            {
                StartCoroutine(ShowKolaAnimation(3f));
                AudioManager.instance.PlaySound("gamecomplete");
            });
        }
    }


    private System.Collections.IEnumerator showStar()
    {
        // Shows the star for 1.5 seconds, then hides it.
        this.transform.Find("star").gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        this.transform.Find("star").gameObject.SetActive(false);
    }
}
