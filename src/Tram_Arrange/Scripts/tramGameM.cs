/*
 * Runs a drag-and-drop care minigame on a UI canvas, where the player drags items onto a character
 * named kola and each drop plays a short reaction. Start wires the buttons: three spawn minigame
 * prefabs under the Canvas, one closes the choice panel, and one returns to the Main scene. Update
 * handles pickup and dragging while the mouse is held, and on release checks the drop distance and
 * plays the matching reaction tween. When a reaction finishes, ShowStep fills the next of four
 * step indicators, at most once per item name, as tracked in CompleteSteps. Filling the fourth
 * step runs ShowKolaAnimation, which shows an ad and then loads Main.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class tramGameM : MonoBehaviour
{
    /// <summary>
    /// When true, Update skips the held-button block, so no item can be picked up or dragged. The
    /// release block still runs. It is set after the "game" reaction and cleared by the quit
    /// button.
    /// </summary>
    private bool GameisEnd;
    /// <summary>
    /// Anchored position of kola, captured in Start. Drops are measured against it.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Scratch value holding the dragged copy's anchored position just after it is moved to the
    /// pointer.
    /// </summary>
    private Vector2 finaltarget = Vector2.zero;
    /// <summary>
    /// Reloaded on each reaction from personTexPath plus "book", "game" or "normal", then wrapped
    /// in a full-size sprite with its pivot at the centre.
    /// </summary>
    private Texture2D personTex;
    private string personTexPath = "TrainGame/personbg/6_kola/";
    /// <summary>
    /// A drop counts only when the distance in anchored units is strictly below this value, 200 by
    /// default.
    /// </summary>
    public int distanceThreshold = 200;
    /// <summary>
    /// Name of the last item picked up. It is set to the empty string while a reaction plays, which
    /// blocks every pickup branch in Update until the reaction's callback restores the name.
    /// </summary>
    string currentTarget = "book";
    private string trackgameprefabPath= "TrackGame/GamePrefab/PuzzleGame";
    /// <summary>
    /// Both this path and the assembly path get "tram" appended when they are loaded.
    /// </summary>
    private string drivegameprefabPath = "DriveGame/GamePrefab/";
    private string trainAssemblyprefabPath = "TrainAssembly/GamePrefab/";
    /// <summary>
    /// Item names that have already earned a step, so repeating the same item never advances the
    /// indicators again.
    /// </summary>
    List<string> CompleteSteps = new List<string>();
    // Start is called before the first frame update
    void Start()
    {
        // Each minigame button loads its prefab, instantiates it under the Canvas and zeroes the
        // offsets so it stretches to the parent. It also resets scale and position, then requests
        // an interstitial ad.
        transform.Find("choosegame/trickgame").GetComponent<Button>().onClick.AddListener(delegate () { AudioManager.instance.PlayButtonSound();
            GameObject go = Resources.Load(trackgameprefabPath) as GameObject;
            go = GameObject.Instantiate(go);
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero; ADManager.instance.ShowInterstitialVideoAd("detailpage"); });
        transform.Find("choosegame/drivegame").GetComponent<Button>().onClick.AddListener(delegate () { AudioManager.instance.PlayButtonSound();
            GameObject go = Resources.Load(drivegameprefabPath+"tram") as GameObject;
            go = GameObject.Instantiate(go);
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            // Overwrites the "(Clone)" suffix that Instantiate adds, leaving the instance named
            // exactly "tram".
            go.name = "tram";
            ADManager.instance.ShowInterstitialVideoAd("detailpage"); });
        transform.Find("choosegame/puzzlegame").GetComponent<Button>().onClick.AddListener(delegate () { AudioManager.instance.PlayButtonSound();
            GameObject go = Resources.Load(trainAssemblyprefabPath + "tram") as GameObject;
            go = GameObject.Instantiate(go);
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            ADManager.instance.ShowInterstitialVideoAd("detailpage"); });
        // Reached after the "game" reaction, when currentTarget is "game". The quit button hides
        // the panel, credits that step once, then clears GameisEnd so input works again.
        transform.Find("choosegame/btn_quit").GetComponent<Button>().onClick.AddListener(delegate () { AudioManager.instance.PlayButtonSound();
            transform.Find("choosegame").gameObject.SetActive(false);
            if(!CompleteSteps.Contains(currentTarget))
            {
                ShowStep();
                CompleteSteps.Add(currentTarget);
            }
            GameisEnd = false;
        });
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate () {
            AudioManager.instance.PlayButtonSound(); ADManager.instance.ShowInterstitialVideoAd("homepage"); SceneManager.LoadScene("Main"); });
        // Must run before any drop is tested, because Update compares drops against this position.
        targetPos = transform.Find("kola").GetComponent<RectTransform>().anchoredPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // This guard covers only the held-button block below, not the release block further down.
        if(!GameisEnd)
        if(Input.GetMouseButton(0))
            {
            // While the copy is active it follows the pointer, then is shifted 100 units left and
            // 100 up. For example, a pointer landing at anchored (300, 200) puts the copy at (200,
            // 300).
            if (transform.Find("target").gameObject.activeSelf)
            {
                transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                finaltarget = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(finaltarget.x - 100, finaltarget.y + 100, 0);
            }
            else
            {
                // A raycast with zero direction only reports the collider under the pointer. Only
                // colliders tagged "traingame" react.
                RaycastHit2D hit;
                hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint((Vector2)Input.mousePosition), Vector2.zero);
                if (hit.collider != null && hit.collider.gameObject.tag == "traingame")
                {
                    // The copy is snapped onto the touched item before any name check, so it moves
                    // even if the item has no matching name.
                    transform.Find("target").position = hit.collider.transform.position;
                    // Each branch copies the item's sprite and size onto the copy, shows it and
                    // records the item name. The non-empty check stops a new pickup while a
                    // reaction is playing.
                    if (hit.collider.gameObject.name == "game" && currentTarget!=string.Empty)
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
                    else if (hit.collider.gameObject.name == "book" && currentTarget != string.Empty)
                    {
                        AudioManager.instance.PlayButtonSound();
                        transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                        transform.Find("target").gameObject.SetActive(true);
                        currentTarget = "book";
                    }
                    else if (hit.collider.gameObject.name == "drink" && currentTarget != string.Empty)
                    {
                        AudioManager.instance.PlayButtonSound();
                        transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                        transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                        transform.Find("target").gameObject.SetActive(true);
                        currentTarget = "drink";
                    }
                }
            }
        }
        // On release the copy is hidden first. The distance test then uses its last anchored
        // position, which includes the drag offset.
        if(Input.GetMouseButtonUp(0))
        {
            transform.Find("target").gameObject.SetActive(false);
            if(Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition,targetPos)<distanceThreshold)
            {
                // Resets the copy to the origin after a successful drop.
                transform.Find("target").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                // Book: kola switches to the book texture and the eye overlay appears. When the
                // eye's 3-second fade ends, the normal texture returns, the name is restored and
                // the step is credited once.
                if(currentTarget=="book")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    personTex = Resources.Load(personTexPath + "book") as Texture2D;
                    transform.Find("kola").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    transform.Find("kola/eye").gameObject.SetActive(true);
                    currentTarget = string.Empty;
                    transform.Find("kola/eye").GetComponent<Image>().DOFade(1, 3).OnComplete(delegate() {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        transform.Find("kola").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("kola/eye").gameObject.SetActive(false);
                        currentTarget = "book";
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
                    transform.Find("kola/mouth").GetComponent<Animator>().CrossFade("eat", 0.1f);
                    currentTarget = string.Empty;
                    transform.Find("kola/mouth").GetComponent<Image>().DOFade(1, 3).SetEase(Ease.Linear).OnComplete(delegate () {
                        transform.Find("kola/mouth").GetComponent<Animator>().CrossFade("normal", 0.1f);
                        currentTarget = "hamburger";
                        if(!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                        
                        });
                }
                else if (currentTarget == "drink")
                {
                    AudioManager.instance.PlaySound("drink_sound");
                    transform.Find("kola/mouth").GetComponent<Animator>().CrossFade("drink", 0.1f);
                    currentTarget = string.Empty;
                    transform.Find("kola/straw").gameObject.SetActive(true);
                    transform.Find("kola/straw/drink/mask/juice").GetComponent<RectTransform>().DOAnchorPosY(-45, 5).SetEase(Ease.Linear).OnComplete(delegate () {
                        transform.Find("kola/straw").gameObject.SetActive(false);
                        transform.Find("kola/mouth").GetComponent<Animator>().CrossFade("normal", 0.1f);
                        currentTarget = "drink";
                        // Puts the juice back at (0, -1.2), so the next drink starts from the same
                        // level.
                        transform.Find("kola/straw/drink/mask/juice").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1.2f);
                        if(!CompleteSteps.Contains(currentTarget))
                        {
                            ShowStep();
                            CompleteSteps.Add(currentTarget);
                        }
                        
                        });
                }
                else if (currentTarget == "game")
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    personTex = Resources.Load(personTexPath + "game") as Texture2D;
                    transform.Find("kola").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                    transform.Find("kola/eye").gameObject.SetActive(true);
                    currentTarget = string.Empty;
                    transform.Find("kola/eye").GetComponent<Image>().DOFade(1, 3).OnComplete(delegate () {
                        personTex = Resources.Load(personTexPath + "normal") as Texture2D;
                        transform.Find("kola").GetComponent<Image>().sprite = Sprite.Create(personTex, new Rect(0, 0, personTex.width, personTex.height), new Vector2(0.5f, 0.5f));
                        transform.Find("kola/eye").gameObject.SetActive(false);
                        transform.Find("choosegame").gameObject.SetActive(true);
                        currentTarget = "game";
                        GameisEnd = true;
                    });
                }
            }
        }
    }
    /// <summary>
    /// Shows the kolaAnimation object and a native ad centred at half the screen size. On a
    /// 1920x1080 screen the rect is x 480, y 270, w 960, h 540. After time seconds the ad is hidden
    /// and Main is loaded.
    /// </summary>
    private IEnumerator ShowKolaAnimation(float time)
    {
        transform.Find("kolaAnimation").gameObject.SetActive(true);

        ADManager.instance.ShowNativeAd2("levelup",new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
        yield return new WaitForSeconds(time);
        //隐藏广告
        ADManager.instance.HideNativeAd();
        SceneManager.LoadScene("Main");
    }
    /// <summary>
    /// Fills the first step whose filling alpha is exactly 0 at call time, checking steps 1 to 4 in
    /// order. If all four are already non-zero, nothing happens.
    /// </summary>
    private void ShowStep()
    {
        if(transform.Find ("steps/step1/filling").GetComponent<Image> ().color.a == 0)
        {
            transform.Find("steps/step1/filling").GetComponent<Image>().DOFade(1, 0.5f);
            // Moves the star onto the step's world position with z forced to 0, then shows it
            // briefly.
            transform.Find("star").transform.position=new Vector3(transform.Find("steps/step1/filling").transform.position.x, transform.Find("steps/step1/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if(transform.Find ("steps/step2/filling").GetComponent<Image> ().color.a == 0)
        {
            transform.Find("steps/step2/filling").GetComponent<Image>().DOFade(1, 0.5f);
            transform.Find("star").transform.position=new Vector3(transform.Find("steps/step2/filling").transform.position.x, transform.Find("steps/step2/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if(transform.Find ("steps/step3/filling").GetComponent<Image> ().color.a == 0)
        {
            transform.Find("steps/step3/filling").GetComponent<Image>().DOFade(1, 0.5f);
            transform.Find("star").transform.position=new Vector3(transform.Find("steps/step3/filling").transform.position.x, transform.Find("steps/step3/filling").transform.position.y, 0);
            StartCoroutine(showStar());
        }
        else if(transform.Find ("steps/step4/filling").GetComponent<Image> ().color.a == 0)
        {
            // The fourth step shows no star. Instead its 0.5-second fade callback plays the
            // completion sound and starts the 3-second ad and scene change.
            transform.Find("star").transform.position=new Vector3(transform.Find("steps/step4/filling").transform.position.x, transform.Find("steps/step4/filling").transform.position.y, 0);
            transform.Find("steps/step4/filling").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(delegate() {
                StartCoroutine(ShowKolaAnimation(3f));
                AudioManager.instance.PlaySound("gamecomplete");
            });
        }
    }
    /// <summary>
    /// Keeps the star visible for 1.5 seconds and then hides it again.
    /// </summary>
    private IEnumerator showStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }
}
