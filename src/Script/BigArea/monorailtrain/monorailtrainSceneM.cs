/*
 * Runs a ticket-and-boarding mini game on a UI canvas: arrival audio plays, the train slides in
 * and its door fades in, and only then are the three machine buttons enabled and the "target"
 * figure made draggable. Each machine button loads a prefab from Resources and stretches it over
 * the Canvas, then clears that button's tip marker; once the other markers are hidden, a looping
 * "tip_person" hint runs from the figure to the door. Update drags the figure while GameisBegin is
 * true, and a release near the door sends the train off and loads "TrainGame". Start, Update and
 * CheckTicketSucceed share initializedPos and targetPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class monorailtrainSceneM : MonoBehaviour
{
    /// <summary>
    /// Stays false until the door fade-in finishes, so Update ignores input during the arrival
    /// animation; it is set false again on a successful drop so the departure sequence starts only
    /// once.
    /// </summary>
    private bool GameisBegin;//游戏是否开始
    /// <summary>
    /// Prefab names are appended directly, so the trailing slash is required, e.g.
    /// "TicketGame/GamePrefab/ticketmachine".
    /// </summary>
    private string GamePrefabPath= "TicketGame/GamePrefab/";

    /// <summary>
    /// Refreshed on every drag frame and used only to rewrite the figure's position with z set to
    /// 0.
    /// </summary>
    private Vector2 targetfinalPos = Vector2.zero;//物体拖拽到的目标位置
    /// <summary>
    /// Read once in Start; the drop check uses this stored value, not the door's live position.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;//车门位置
    /// <summary>
    /// Measured in the anchored-position units of the figure and the door.
    /// </summary>
    private float distanceThreshold = 100f; //距离阈值
    /// <summary>
    /// Where a failed drop snaps back to; it starts at the figure's scene position and becomes
    /// "secondplace" after CheckTicketSucceed.
    /// </summary>
    private Vector2 initializedPos = Vector2.zero;//物体初始位置

    private void Start()
    {
        AudioManager.instance.PlaySound("train_arrival_sound");
        AudioManager.instance.PlayVoice("monorailtrain");
        // The tips panel is shown only when both manager checks return true.
        if(TipsManager.instance.GetisShowTips())
        {
            if(TipsManager.instance.Getlevel3Ticketgame())
            {
                transform.Find("tips").gameObject.SetActive(true);
            }
        }
        initializedPos =transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
        targetPos = transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition;
        // The train reaches x=270 after 3s and the door takes 1s more to reach full opacity, so
        // input opens about 4s after the scene starts.
        transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(270f,3).OnComplete(() =>
        {
            transform.Find("train_door").GetComponent<Image>().DOFade(1, 1).OnComplete(() =>
            {
                transform.Find("btn_ticketmachine").GetComponent<Button>().enabled = true;
                transform.Find("btn_securitymachine").GetComponent<Button>().enabled = true;
                transform.Find("btn_ticketoffice").GetComponent<Button>().enabled =true;
                GameisBegin = true;
            });
        });

        transform.Find("btn_ticketmachine").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("click_demand");
            GameObject obj = Resources.Load(GamePrefabPath + "ticketmachine") as GameObject;
            obj = Instantiate(obj);
            // After parenting, zero offsets stretch the panel to its anchors, and scale and
            // position are reset so it fills the Canvas.
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            obj.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            // Each click hides its own marker; the person hint starts only if the other two
            // markers are already hidden, e.g. ticket machine clicked last after the other two
            // tips were cleared.
            if (transform.Find("tips").gameObject.activeSelf)
            {
                transform.Find("tips/tip_ticketmachine").gameObject.SetActive(false);
                if(!transform.Find("tips/tip_securitymachine").gameObject.activeSelf)
                {
                    if (!transform.Find("tips/tip_ticketoffice").gameObject.activeSelf)
                    {
                        transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                        transform.Find("tip_person").gameObject.SetActive(true);
                        // SetLoops(-1) repeats the 2s walk to the door indefinitely until the
                        // object is hidden.
                        transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition,2f).SetLoops(-1);
                        // Hiding the tips parent makes later activeSelf checks false, so the hint
                        // is started only once.
                        transform.Find("tips").gameObject.SetActive(false);
                    } 
                    else
                    {
                        transform.Find("tip_person").gameObject.SetActive(false);
                    }
                }        
                else
                {
                    transform.Find("tip_person").gameObject.SetActive(false);
                }
            }
        });
        transform.Find("btn_securitymachine").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("click_demand");
            GameObject obj = Resources.Load(GamePrefabPath + "securitymachine") as GameObject;
            obj = Instantiate(obj);
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            obj.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            if (transform.Find("tips").gameObject.activeSelf)
            {
                transform.Find("tips/tip_securitymachine").gameObject.SetActive(false);
                if (!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf)
                {
                    if (!transform.Find("tips/tip_ticketoffice").gameObject.activeSelf)
                    {
                        transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                        transform.Find("tip_person").gameObject.SetActive(true);
                        transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition, 2f).SetLoops(-1);
                        transform.Find("tips").gameObject.SetActive(false);
                    }
                    else
                    {
                        transform.Find("tip_person").gameObject.SetActive(false);
                    }
                }
                else
                {
                    transform.Find("tip_person").gameObject.SetActive(false);
                }
            }
        });
        transform.Find("btn_ticketoffice").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("click_demand");
            GameObject obj = Resources.Load(GamePrefabPath + "ticketoffice") as GameObject;
            obj = Instantiate(obj);
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            obj.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            // This button only clears its own marker; the person hint after the ticket office is
            // started by CheckTicketSucceed instead.
            transform.Find("tips/tip_ticketoffice").gameObject.SetActive(false);
        });

        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Plays the button sound, requests an interstitial ad, then loads the "Main" scene.
            AudioManager.instance.PlayButtonSound();   
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });
    }

    private void Update()
    {
       if(GameisBegin)
       {
            if(Input.GetMouseButton(0))
            {
                // A zero-direction 2D raycast returns the collider under the pointer, so the
                // figure needs a 2D collider, the "ticketgame" tag and the exact name "target".
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);
                if (hit.collider != null&& hit.collider.gameObject.tag== "ticketgame"&& hit.collider.gameObject.name== "target")
                {
                    transform.Find("target").GetComponent<Animator>().CrossFade("normal",0.01f);
                    // ScreenToWorldPoint carries the camera's z, so the next two lines reset the
                    // anchored z to 0 to keep the figure on the canvas plane.
                    transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y,0);
                    // Starting a drag hides the walking hint.
                    if (transform.Find("tip_person").gameObject.activeSelf)
                    {
                        transform.Find("tip_person").gameObject.SetActive(false);
                    }
                }
            }    
            // Checked on any release, even one not on the figure. For example, with the door at
            // (580,-40) and the figure dropped at (520,-40), the distance is 60 < 100 and boarding
            // succeeds; at 150 away it snaps back.
            if(Input.GetMouseButtonUp(0))
            {
                if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                {
                    AudioManager.instance.PlaySound("correct_prompt");
                    // Cleared first so later frames don't run this sequence again while the tweens
                    // play.
                    GameisBegin = false;
                    // The star is placed at the figure before the figure is hidden.
                    transform.Find("star").transform.position = transform.Find("target").transform.position;
                    StartCoroutine(showStar());
                    transform.Find("btn_ticketmachine").GetComponent<Button>().enabled = false;
                    transform.Find("btn_securitymachine").GetComponent<Button>().enabled = false;
                    transform.Find("btn_ticketoffice").GetComponent<Button>().enabled = false;
                    transform.Find("target").gameObject.SetActive(false);
                    // The door fades out over 1s, then the train eases to x=1650 over 3s before
                    // "TrainGame" loads.
                    transform.Find("train_door").GetComponent<Image>().DOFade(0, 1).OnComplete(() =>
                    {
                        AudioManager.instance.PlaySound("track_train_sound");
                        transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1650f, 3f).SetEase(Ease.InSine).OnComplete(() =>
                        {
                            SceneManager.LoadScene("TrainGame");
                        });
                    });
                }
                else
                {
                    // On a miss the figure plays "wave" and returns to initializedPos, which is
                    // "secondplace" once the ticket check has passed.
                    transform.Find("target").GetComponent<Animator>().CrossFade("wave", 0.01f);
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition = initializedPos;
                }
            }
       }  
    }

    /// <summary>
    /// 检验交票点击确定情况，成功则让小人进车站
    /// </summary>
    public void CheckTicketSucceed()
    {
        // Opens the entrance and moves both the figure and its snap-back point to "secondplace",
        // so later failed drops return there instead of the start.
        transform.Find("entrance_close").gameObject.SetActive(false);
        transform.Find("entrance_open").gameObject.SetActive(true);
        transform.Find("target").GetComponent<RectTransform>().anchoredPosition= transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
        initializedPos = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
        // Same hint rule as the machine buttons, but the walking hint starts from "secondplace".
        if (transform.Find("tips").gameObject.activeSelf)
        {
            transform.Find("tips/tip_ticketoffice").gameObject.SetActive(false);
            if (!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf)
            {
                if(!transform.Find("tips/tip_securitymachine").gameObject.activeSelf)
                {
                    transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("tip_person").gameObject.SetActive(true);
                    transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition,2f).SetLoops(-1);
                    transform.Find("tips").gameObject.SetActive(false);
                } 
            }
        }
        else
        {
            // When the tips panel is already hidden, any running person hint is hidden too.
            transform.Find("tip_person").gameObject.SetActive(false);
        }
       
    }

    /// <summary>
    /// Unlike the button handlers, this checks only the ticket machine and security markers and
    /// starts the hint from the figure's current position.
    /// </summary>
    public void showPersonTip()
    {
        if (transform.Find("tips").gameObject.activeSelf)
        {
            if (!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf)
            {
                if (!transform.Find("tips/tip_securitymachine").gameObject.activeSelf)
                {
                    transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("tip_person").gameObject.SetActive(true);
                    transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition, 2f).SetLoops(-1);
                    transform.Find("tips").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            transform.Find("tip_person").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示星星的方法
    /// </summary>
    IEnumerator showStar()
    {
        // Shows the star for 1.5s, well within the 4s door-and-train sequence that runs before the
        // scene change.
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }

}
