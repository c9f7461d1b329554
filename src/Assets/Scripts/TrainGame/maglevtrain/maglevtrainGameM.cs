/*
 * Drag-and-drop scene where the player picks one of four items (book, drink, music, game) and
 * drops it on a character. A drop close enough to the character's starting position plays that
 * item's reaction tween, and the tween's callback records the item and fills the next step marker.
 * Update handles both the press-and-drag and the release. While a reaction plays, currentTarget is
 * empty, which blocks picking up another item. Dropping the game item opens a chooser for three
 * sub-game prefabs, and filling the fourth marker ends the scene with an animation, a native ad
 * and a return to Main.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class maglevtrainGameM : MonoBehaviour
{
    /// <summary>
    /// The character's anchored position, captured once in Start; every drop is measured against
    /// it, so moving the character later would not move the drop zone.
    /// </summary>
    Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Scratch value holding the dragged icon's anchored position while it follows the pointer.
    /// </summary>
    Vector2 finaltarget = Vector2.zero;
    /// <summary>
    /// Folder prefix; "book", "game" or "normal" is appended to load the character textures.
    /// </summary>
    string personTexPath = "TrainGame/personbg/4_whitegirl/";
    /// <summary>
    /// Drop radius in anchored-position units with a strict less-than test: a drop 150 units away
    /// counts, while one exactly 200 away does not.
    /// </summary>
    public int distanceThreshold = 200;
    Texture2D personTex;
    string trackgameprefabPath = "TrackGame/GamePrefab/PuzzleGame";
    string drivegameprefabPath = "DriveGame/GamePrefab/";
    string trainAssemblyprefabPath = "TrainAssembly/GamePrefab/";
    /// <summary>
    /// Names of items whose step has already been counted, so dropping the same item again replays
    /// its reaction without filling another marker.
    /// </summary>
    List<string> CompleteSteps = new List<string>();
    /// <summary>
    /// Name of the item being held or last dropped. It is empty while a reaction plays, which
    /// disables every pickup branch in Update and matches no drop branch.
    /// </summary>
    string currentTarget = "book";
    /// <summary>
    /// True while the game chooser is open, which suspends drag handling in Update; btn_quit clears
    /// it.
    /// </summary>
    bool GameisEnd;
    void Start()
    {
        transform.Find("choosegame/trickgame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            GameObject obj = Resources.Load(trackgameprefabPath) as GameObject;
            obj = Instantiate(obj);
            // SetParent keeps the world position by default, so the RectTransform offsets, scale
            // and anchored position are reset afterwards to align the prefab inside the Canvas.
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            obj.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        transform.Find("choosegame/drivegame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            GameObject obj = Resources.Load(drivegameprefabPath + "maglevtrain") as GameObject;
            obj = Instantiate(obj);
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            obj.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            // Instantiate appends "(Clone)" to the name; this restores the plain name.
            obj.name = "maglevtrain";
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        transform.Find("choosegame/puzzlegame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            GameObject obj = Resources.Load(trainAssemblyprefabPath + "maglevtrain") as GameObject;
            obj = Instantiate(obj);
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            obj.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            ADManager.instance.ShowInterstitialVideoAd("detailpage");
        });
        // Quitting the chooser is what counts the game step, because the game reaction's callback
        // leaves currentTarget as "game" without calling ShowStep. Dragging then resumes.
        transform.Find("choosegame/btn_quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            transform.Find("choosegame").gameObject.SetActive(false);
            if (!CompleteSteps.Contains(currentTarget))
            {
                ShowStep();
                CompleteSteps.Add(currentTarget);
            }
            GameisEnd = false;
        });
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });
        targetPos = transform.Find("whitegirl").GetComponent<RectTransform>().anchoredPosition;

        if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel2traingame())
        {
            transform.Find("tip").gameObject.SetActive(true);
            // SetLoops(-1) repeats the hint forever; it only stops when the first press in Update
            // kills the tween.
            transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-175, -70), 2f).SetLoops(-1, LoopType.Restart);
        }
    }

    private void Update()
    {
        // This runs on every frame the button is held. On the first frame the target icon is
        // inactive, so the raycast picks an item; on later frames the icon is active and simply
        // follows the pointer.
        if (!GameisEnd && Input.GetMouseButton(0))
        {
            transform.Find("tip").gameObject.SetActive(false);
            transform.Find("tip").GetComponent<RectTransform>().DOKill();
            if (transform.Find("target").gameObject.activeSelf)
            {
                // The icon is moved to the pointer, then shifted by (-100, +100) so it sits up and
                // to the left. For example, a pointer at anchored (300, 200) puts the icon at
                // (200, 300), and that shifted position is what the drop test measures.
                transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                finaltarget = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(finaltarget.x - 100, finaltarget.y + 100, 0);
            }
            else
            {
                // A raycast with a zero direction only returns a collider that overlaps the
                // pointer point itself.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null&&hit.collider.gameObject.tag== "traingame")
                {
                    // The icon is snapped to the pressed object before being shown, so the drag
                    // starts from the item's position.
                    transform.Find("target").position = hit.collider.transform.position;
                    // Each of the four branches copies the item's sprite and size into the icon
                    // and differs only in the name it stores. The empty-name check stops a new
                    // pickup while a reaction is still running.
                    if (hit.collider.gameObject.name == "game"&&currentTarget!=string.Empty)
                    {
                        AudioManager.instance.PlayButtonSound();
                        transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                        transform.Find("target").gameObject.SetActive(true);
                        currentTarget = "game";
                    }
                    else if (hit.collider.gameObject.name == "drink" && currentTarget != string.Empty)
                    {
                        AudioManager.instance.PlayButtonSound();
                        transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                        transform.Find("target").gameObject.SetActive(true);
                        currentTarget = "drink";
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
        // This fires once on release and does not check GameisEnd.
        if (Input.GetMouseButtonUp(0))
        {
            // The icon is hidden on every release; the distance test uses wherever it was last
            // placed.
            transform.Find("target").gameObject.SetActive(false);
            if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition,targetPos)<distanceThreshold)
            {
                // After a hit, the icon is parked at (0, 0) until the next drag moves it.
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
               // The book and game reactions swap the character texture and show the eye. Fading
               // the eye to full alpha over 3 seconds works as the timer, and the callback then
               // restores the normal texture.
               if(currentTarget == "book")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    personTex = Resources.Load(personTexPath + "book") as Texture2D;
                    // This builds a new sprite from the whole texture with a centred pivot each
                    // time it runs.
                    transform.Find("whitegirl").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0f, 0f, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    transform.Find("whitegirl/eye").gameObject.SetActive(true);
                    currentTarget = string.Empty;
                    transform.Find("whitegirl/eye").GetComponent<Image>().DOFade(1, 3f).OnComplete(()=> {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        transform.Find("whitegirl").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0f, 0f, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("whitegirl/eye").gameObject.SetActive(false);
                        // Restoring the name here re-enables pickup. It has to come before the
                        // CompleteSteps check, because that check uses this value.
                        currentTarget = "book";
                        if (!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }

                    });
                }

               else if(currentTarget == "drink")
                {
                    AudioManager.instance.PlaySound("drink_sound");
                    // Cross-fades the mouth animator into "drink" over a tenth of the state's
                    // normalized length.
                    transform.Find("whitegirl/mouth").GetComponent<Animator>().CrossFade("drink", 1 / 10f);
                    currentTarget = string.Empty;
                   transform.Find("whitegirl/straw").gameObject.SetActive(true);
                    // The juice slides linearly down to y = -45 over 5 seconds. The callback puts
                    // it back at (0, -1.2) so the next drink starts full.
                    transform.Find("whitegirl/straw/drink/mask/juice").GetComponent<RectTransform>().DOAnchorPosY(-45f, 5f).SetEase(Ease.Linear).OnComplete(()=> {
                        transform.Find("whitegirl/straw").gameObject.SetActive(false);
                        transform.Find("whitegirl/mouth").GetComponent<Animator>().CrossFade("normal", 1 / 10f);
                        transform.Find("whitegirl/straw/drink/mask/juice").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1.2f);
                        currentTarget = "drink";
                        if (!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                    });
                }

                else if(currentTarget == "music")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    currentTarget = string.Empty;
                    transform.Find("whitegirl/music/note").gameObject.SetActive(true);
                    // These are chained fades. The first brings the alpha to 1 over 1 second, and
                    // the second fades to the same alpha, so it only acts as a 3-second wait.
                    // Alpha is then zeroed so the next play fades in again, about 4 seconds in
                    // total.
                    transform.Find("whitegirl/music").GetComponent<Image>().DOFade(1, 1f).OnComplete(()=> {
                        transform.Find("whitegirl/music").GetComponent<Image>().DOFade(1, 3f).OnComplete(() =>
                        {
                            transform.Find("whitegirl/music/note").gameObject.SetActive(false);
                            transform.Find("whitegirl/music").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                            currentTarget = "music";
                            if (!CompleteSteps.Contains(currentTarget))
                            {
                                ShowStep();
                                CompleteSteps.Add(currentTarget);
                            }
                        });
                    });
                }

               else if(currentTarget == "game")
                {

                    // Unlike the other three reactions, this one counts no step here. It opens the
                    // chooser and sets GameisEnd, which freezes dragging until btn_quit.
                    AudioManager.instance.PlaySound("correct_prompt");
                    personTex = Resources.Load(personTexPath + "game") as Texture2D;
                    transform.Find("whitegirl").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0f, 0f, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    transform.Find("whitegirl/eye").gameObject.SetActive(true);
                    currentTarget = string.Empty;
                    transform.Find("whitegirl/eye").GetComponent<Image>().DOFade(1, 3f).OnComplete(() =>
                    {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        transform.Find("whitegirl").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0f, 0f, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("whitegirl/eye").gameObject.SetActive(false);
                        transform.Find("choosegame").gameObject.SetActive(true);
                        currentTarget = "game";
                        GameisEnd = true;

                    });
                }
            }
        }
    }
    /// <summary>
    /// Shows the completion animation and a native ad in the centred half of the screen; for
    /// example, on a 1920x1080 screen the rect starts at (480, 270) and is 960x540. It then waits
    /// the given time, hides the ad and loads Main.
    /// </summary>
    IEnumerator ShowKolaAnimation(float time)
    {
        transform.Find("kolaAnimation").gameObject.SetActive(true);
        ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
        yield return new WaitForSeconds(time);
        ADManager.instance.HideNativeAd();
        SceneManager.LoadScene("Main");
    }
    /// <summary>
    /// Fills the first step marker whose filling alpha is exactly 0, so the fillings must start
    /// fully transparent. Each item is counted once through CompleteSteps, so four distinct items
    /// reach the fourth marker. If all four are already filled, nothing happens.
    /// </summary>
    void ShowStep()
    {
        if (transform.Find("steps/step1/filling").GetComponent<Image>().color.a==0)
        {
            transform.Find("steps/step1/filling").GetComponent<Image>().DOFade(1, 0.5f);
            // The star is moved onto the marker being filled, with z forced to 0.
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
            transform.Find("star").transform.position = new Vector3(transform.Find("steps/step4/filling").transform.position.x, transform.Find("steps/step4/filling").transform.position.y, 0);
            // Only the fourth marker waits for its fade to finish before starting the completion
            // coroutine and its sound.
            transform.Find("steps/step4/filling").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
            {
                StartCoroutine(ShowKolaAnimation(3f));
                AudioManager.instance.PlaySound("gamecomplete");
            });
        }
    }
    /// <summary>
    /// Shows the single star for 1.5 seconds. Overlapping calls share the same object, so an
    /// earlier call can hide the star a later call has just shown.
    /// </summary>
    IEnumerator showStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }

}
