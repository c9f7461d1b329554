/*
 * Runs a cable-car boarding scene in which the player drags a passenger marker onto the car's door
 * after visiting ticket and security stations. Start plays the arrival sounds, slides the car in
 * and fades the door in, and only then enables the station buttons and sets GameisBegin, so Update
 * ignores drags until the car is ready. Each station button loads a full-screen prefab from
 * Resources onto the Canvas and clears its own hint. CheckTicketSucceed moves the marker to a
 * second spot and changes where failed drops return to. A drop within distanceThreshold of the
 * door disables the scene and loads TrainGame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class cablecarSceneM : MonoBehaviour {

    bool GameisBegin;
    /// <summary>
    /// Folder under Resources; each button appends a prefab name to it before loading.
    /// </summary>
    string GamePrefabPath = "TicketGame/GamePrefab/";

    /// <summary>
    /// Scratch value used while dragging to rewrite the marker's position with z set to zero.
    /// </summary>
    Vector2 targetfinalPos = Vector2.zero;
    /// <summary>
    /// Door position captured once in Start; every drop is measured against this, so moving
    /// train_door later does not change the goal.
    /// </summary>
    Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Measured in anchored units. Example: a drop offset (50, 60) from the door is about 78.1 away
    /// and succeeds, while (80, 80) is about 113.1 and snaps back.
    /// </summary>
    float distanceThreshold = 100f;

    /// <summary>
    /// Where the marker returns after a miss; Start sets it to the marker's first spot and
    /// CheckTicketSucceed replaces it with secondplace.
    /// </summary>
    Vector2 initializedPos = Vector2.zero;

    void Start ()
    {
        AudioManager.instance.PlaySound("train_arrival_sound");
        AudioManager.instance.PlayVoice("mountaincablecar");
        // Hints appear only when both TipsManager flags are true.
        if(TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel4Ticketgame())
        { 
            transform.Find("tips").gameObject.SetActive(true);
        }
        
        initializedPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
        targetPos = transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition;

        // The car slides to x = 330 over 3 s and the door then fades in over 1 s; the buttons and
        // dragging are enabled only inside the last callback, about 4 s after Start.
        transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(330, 3f).OnComplete(delegate() {
            transform.Find("train_door").GetComponent<Image>().DOFade(1, 1f).OnComplete(delegate() {
                transform.Find("btn_ticketmachine").GetComponent<Button>().enabled = true;
                transform.Find("btn_securitymachine").GetComponent<Button>().enabled = true;
                transform.Find("btn_ticketoffice").GetComponent<Button>().enabled = true;
                GameisBegin = true;
            });
        });

        transform.Find("btn_ticketmachine").GetComponent <Button>().onClick.AddListener(delegate () {
            AudioManager.instance.PlaySound("click_demand");

            // The three station handlers share this pattern: instantiate, parent to the object
            // named Canvas, zero both offsets so the rect matches its anchors, then reset scale
            // and position that SetParent may have changed while keeping world placement.
            GameObject GamePrefab = Resources.Load(GamePrefabPath + "ticketmachine") as GameObject;
            GamePrefab = GameObject.Instantiate(GamePrefab);
            GamePrefab.transform.SetParent(GameObject.Find("Canvas").transform);
            GamePrefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            GamePrefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            GamePrefab.transform.localScale = new Vector3(1, 1, 1);
            GamePrefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            // Hides this station's hint; once no other station hint is active, the looping
            // tip_person animation from the marker to the door replaces the whole tips group.
            if (transform.Find("tips").gameObject.activeSelf)
            {
                transform.Find("tips/tip_ticketmachine").gameObject.SetActive(false);
                if (!transform.Find("tips/tip_securitymachine").gameObject.activeSelf && !transform.Find("tips/tip_ticketoffice").gameObject.activeSelf)
                {
                    transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("tip_person").gameObject.SetActive(true);
                    // Loops forever, restarting every 2 s, until tip_person is deactivated by a
                    // drag or another handler.
                    transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition, 2f).SetLoops(-1, LoopType.Restart);

                    transform.Find("tips").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("tip_person").gameObject.SetActive(false);
                }
            }
        });

        transform.Find("btn_securitymachine").GetComponent<Button>().onClick.AddListener(delegate () {
            AudioManager.instance.PlaySound("click_demand");

            GameObject GamePrefab = Resources.Load(GamePrefabPath + "securitymachine") as GameObject;
            GamePrefab = GameObject.Instantiate(GamePrefab);
            GamePrefab.transform.SetParent(GameObject.Find("Canvas").transform);
            GamePrefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            GamePrefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            GamePrefab.transform.localScale = new Vector3(1, 1, 1);
            GamePrefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            
            if (transform.Find("tips").gameObject.activeSelf)
            {
                // Same hint rule as the ticket machine, with the roles of the two other station
                // hints swapped.
                transform.Find("tips/tip_securitymachine").gameObject.SetActive(false);
                if (!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf && !transform.Find("tips/tip_ticketoffice").gameObject.activeSelf)
                {
                    transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("tip_person").gameObject.SetActive(true);
                    transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition, 2f).SetLoops(-1, LoopType.Restart);
                    transform.Find("tips").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("tip_person").gameObject.SetActive(false);
                }
            }
        });

        transform.Find("btn_ticketoffice").GetComponent<Button>().onClick.AddListener(delegate () {
            AudioManager.instance.PlaySound("click_demand");

            GameObject GamePrefab = Resources.Load(GamePrefabPath + "ticketoffice") as GameObject;
            GamePrefab = GameObject.Instantiate(GamePrefab);
            GamePrefab.transform.SetParent(GameObject.Find("Canvas").transform);
            GamePrefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            GamePrefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            GamePrefab.transform.localScale = new Vector3(1, 1, 1);
            GamePrefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            // Unlike the other two stations, this one only hides its hint; the person tip for this
            // path is shown from CheckTicketSucceed.
            transform.Find("tips/tip_ticketoffice").gameObject.SetActive(false);

        });

        // Plays the button sound, requests an interstitial ad tagged "homepage", and loads the
        // Main scene.
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate () {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });
    }
	
	void Update ()
    {
        if (GameisBegin)
        {
            // Held button: a zero-length 2D raycast at the pointer's world point picks the
            // collider under it; only an object tagged "ticketgame" and named "target" is dragged.
            if (Input.GetMouseButton(0))
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && hit.collider.gameObject.tag == "ticketgame")
                {
                    if (hit.collider.gameObject.name == "target")
                    {
                        // Runs every frame while the marker is held, keeping it in its "normal"
                        // state.
                        transform.Find("target").GetComponent<Animator>().CrossFade("normal", 0.01f);

                        // Positions in world space, then rewrites the anchored position so the
                        // marker's z stays zero in its canvas.
                        transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                        transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0);

                        // Any drag of the marker hides the person tip.
                        if (transform.Find("tip_person").gameObject.activeSelf)
                        {
                            transform.Find("tip_person").gameObject.SetActive(false);
                        }
                    }
                }
            }

            // Checked on every release while the game is running, including releases that never
            // touched the marker; the marker then stays where it was and is judged from there.
            if (Input.GetMouseButtonUp(0))
            {
                if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                {
                    AudioManager.instance.PlaySound("correct_prompt");

                    // The star appears at the drop point for 1.5 s through showStar.
                    transform.Find("star").transform.position = transform.Find("target").transform.position;
                    StartCoroutine(showStar());
                    // Clearing the flag and disabling the buttons here stops further releases or
                    // station clicks from starting the exit sequence again.
                    GameisBegin = false;

                    transform.Find("btn_ticketmachine").GetComponent<Button>().enabled = false;
                    transform.Find("btn_securitymachine").GetComponent<Button>().enabled = false;
                    transform.Find("btn_ticketoffice").GetComponent<Button>().enabled = false;

                    transform.Find("target").gameObject.SetActive(false);

                    // The door fades out over 1 s, the car eases out to x = 1650 over 3 s, and
                    // only then does the TrainGame scene load.
                    transform.Find("train_door").GetComponent<Image>().DOFade(0, 1f).OnComplete(delegate () {
                        AudioManager.instance.PlaySound("track_train_sound");

                        transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1650, 3f).SetEase(Ease.InSine).OnComplete(delegate () {
                            SceneManager.LoadScene("TrainGame");
                        });
                    });
                }
                else
                {
                    // A miss plays "wave" and sends the marker back to initializedPos.
                    transform.Find("target").GetComponent<Animator>().CrossFade("wave", 0.01f);
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition = initializedPos;
                }
            }
        }
    }

    //检查售票成功
    public void CheckTicketSucceed()
    {
        // Swaps the entrance graphics to open and moves the marker to secondplace; updating
        // initializedPos as well makes later misses return there instead of the first spot.
        transform.Find("entrance_close").gameObject.SetActive(false);
        transform.Find("entrance_open").gameObject.SetActive(true);

        transform.Find("target").GetComponent<RectTransform>().anchoredPosition = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
        initializedPos = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;

        // Hides the ticket-office hint; if both other station hints are already hidden, starts the
        // looping person tip from secondplace to the door and hides the tips group.
        if (transform.Find("tips").gameObject.activeSelf)
        {
            transform.Find("tips/tip_ticketoffice").gameObject.SetActive(false);
            if (!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf && !transform.Find("tips/tip_securitymachine").gameObject.activeSelf)
            {
                transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("tip_person").gameObject.SetActive(true);
                transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition, 2f).SetLoops(-1, LoopType.Restart);

                transform.Find("tips").gameObject.SetActive(false);
            }
        }
        else
        {
            // When the tips group is inactive, any person tip is hidden.
            transform.Find("tip_person").gameObject.SetActive(false);
        }
    }

    public void showPersonTip()
    {
        // Checks only the ticket machine and security machine hints; the ticket-office hint does
        // not block the person tip here, and the tip starts from the marker's current position.
        if (transform.Find("tips").gameObject.activeSelf)
        {
            if (!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf && !transform.Find("tips/tip_securitymachine").gameObject.activeSelf)
            {
                transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("tip_person").gameObject.SetActive(true);
                transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition, 2f).SetLoops(-1, LoopType.Restart);

                transform.Find("tips").gameObject.SetActive(false);
            }
        }
        else
        {
            transform.Find("tip_person").gameObject.SetActive(false);
        }
    }

    IEnumerator showStar()
    {
        // Shown for a fixed 1.5 s; the scene switch comes roughly 4 s after the drop, so the star
        // is hidden well before it.
        transform.Find("star").gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        transform.Find("star").gameObject.SetActive(false);
    }
}
