/*
 * Runs a train-driving scene in two legs around a fuel middle game. The first press on the
 * controller panel starts a timed chain of DOTween callbacks. The chain speeds up the scrolling
 * track, lets the train cruise, then stops it and shows bg_mask. That mask's button loads the
 * ICEfuel prefab and arms the second leg, which the next press starts once SetDetectRay has turned
 * input back on. While input is on, Update shows a speed read from the handle's height and lets
 * the player drag the handle. The second leg ends by loading the Main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ICEtrainM : MonoBehaviour
{
    private Transform trackbg;

    /// <summary>
    /// Lowest handle height. It reads as zero on the speed readout, and the handle is tweened back
    /// to it on arrival.
    /// </summary>
    private float controllerYmin = -170;
    /// <summary>
    /// Highest height the handle can be dragged to. Together with controllerYmin it spans the 370
    /// units that map onto 0 to maxSpeed.
    /// </summary>
    private float controllerYmax = 200;
    /// <summary>
    /// Lower bound for dragging, and the height the handle is tweened to as a leg starts. The
    /// player therefore cannot drag it below about 38 on the readout.
    /// </summary>
    private float controllerlimit = -90;

    /// <summary>
    /// Top value of the speed readout. It only scales the displayed number, not the track's scroll
    /// speed.
    /// </summary>
    public float maxSpeed = 180;

    /// <summary>
    /// Reused by Update's raycast on every frame that has a press.
    /// </summary>
    private Ray ray;
    private RaycastHit hit;

    private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";

    /// <summary>
    /// Stays true until the first press on the panel starts PlayFirstStation, so that leg runs only
    /// once.
    /// </summary>
    private bool isPlayfirst = true;
    /// <summary>
    /// Gates all of Update. It is cleared when the first leg stops and is set again only by
    /// SetDetectRay.
    /// </summary>
    private bool beginDetectRay = true;


    /// <summary>
    /// Set by the middle-game button so that the next press on the panel starts PlaySecondStation
    /// once.
    /// </summary>
    private bool isplaysecond;

    /// <summary>
    /// Seconds of cruising at speed 100 in each leg. It is read when the 8-second stage completes.
    /// </summary>
    private int drivetime;

    void Awake()
    {
        // Aspects below 1.4 use the pad background: 1024x768 gives 1.33 and picks trackbg_pad,
        // while 1920x1080 gives 1.78 and picks trackbg.
        float device_ratio = (float)Screen.width / (float)Screen.height;

        if (device_ratio < 1.4f)
        {
            transform.Find("station1/trackbg_pad").gameObject.SetActive(true);
            return;
        }
        else
        {
            transform.Find("station1/trackbg").gameObject.SetActive(true);
            return;
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        // The first leg runs with a perspective camera; the middle-game button switches it to
        // orthographic before the second leg.
        Camera.main.orthographic = false;

        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });

        transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            //show middle game
            GameObject prefab = Resources.Load(middlegameprefabPath + "ICEfuel") as GameObject;
            // Parents the ICEfuel prefab under the object named Canvas, then zeroes its offsets,
            // scale and anchored position so it fills its parent.
            prefab = GameObject.Instantiate(prefab);
            prefab.transform.SetParent(GameObject.Find("Canvas").transform);
            prefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            prefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            prefab.transform.localScale = new Vector3(1, 1, 1);
            prefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            // Puts the begin and end houses back at their starting positions, because the first
            // leg moved house_begin away and slid house_end in.
            transform.Find("track/house_begin").gameObject.SetActive(true);
            transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition = new Vector2(-430.6f, 844.5f);
            transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition = new Vector2(-839, 4005);
            transform.Find("track/house_end").gameObject.SetActive(false);
            Camera.main.orthographic = true;
            transform.Find("bg_mask").gameObject.SetActive(false);
            // Re-enables the panel collider that the raycast needs, and the handle's 2D collider;
            // the first leg disabled both on arrival.
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;

            isplaysecond = true;

            transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;
        });

        transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("train_horn_sound");
        });
        AudioManager.instance.PlaySound("train_horn_sound");

        // When tips are on and either drive-game level flag is set, the hint is placed on the
        // handle and bobs up 80 units every 2 seconds. It loops until the first press hides it.
        if (TipsManager.instance.GetisShowTips())
        {
            if (TipsManager.instance.Getlevel1drivegame())
            {
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition.y + 80, 2f).SetLoops(-1);
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(true);
            }
            else if (TipsManager.instance.Getlevel2drivegame())
            {
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition.y + 80, 2f).SetLoops(-1);
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs the first leg as nested tween callbacks, each stage starting when the previous one
    /// completes. The train pulls away for 4 s at speed 40, cruises 8 s plus drivetime at 100 with
    /// trees shown, then brakes for 5 s at 20 while house_end slides in. With the default drivetime
    /// of 6 that is 23 s in total. The DOFade calls to alpha 1 on bg are used for the timing of
    /// their OnComplete callbacks.
    /// </summary>
    void PlayFirstStation()
    {
        //pass sometime
        drivetime = 6;

        AudioManager.instance.PlayTrainSound("truck_sound1");
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(controllerlimit, 4);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40);        

        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1200, 4f).OnComplete(delegate ()
        {
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;

            transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(true);
            transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(true);
            transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(true);
            transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(true);

            transform.Find("bg").GetComponent<Image>().DOFade(1, 8).OnComplete(delegate ()
            {
                // drivetime is read here, 12 s into the leg. A SetDriveTime call before this point
                // changes the cruise, while one made before the leg starts is overwritten by the
                // reset to 6.
                transform.Find("bg").GetComponent<Image>().DOFade(1, drivetime).OnComplete(delegate ()
                {
                    AudioManager.instance.PlaySound("train_arrival_sound");
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);

                    transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(false);
                    transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(false);
                    transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(false);
                    transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(false);

                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-360, 5f);

                    // Disabling the panel collider stops Update's raycast from hitting it, so the
                    // handle cannot be dragged while it eases back to controllerYmin.
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(controllerYmin, 5);

                    transform.Find("bg").GetComponent<Image>().DOFade(1, 5).OnComplete(delegate ()
                    {
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);
                        transform.Find("bg_mask").gameObject.SetActive(true);
                        // Stops Update: the readout freezes, and the armed second leg waits for
                        // SetDetectRay.
                        beginDetectRay = false;
                    });
                });
            });
        });
    }

    /// <summary>
    /// Repeats the first leg's stages with a 1.5 s handle tween. At the end it shows kolaAnimation
    /// with the completion sound instead of bg_mask, then loads Main 3 s later. beginDetectRay
    /// stays on, so the readout keeps following the handle, but the disabled panel collider blocks
    /// dragging.
    /// </summary>
    public void PlaySecondStation()
    {
        drivetime = 6;

        AudioManager.instance.PlayTrainSound("truck_sound1");
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(controllerlimit, 1.5f);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40);

        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1200, 4f).OnComplete(delegate ()
        {
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(true);
            transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(true);
            transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(true);
            transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(true);

            transform.Find("bg").GetComponent<Image>().DOFade(1, 8).OnComplete(delegate ()
            {
                transform.Find("bg").GetComponent<Image>().DOFade(1, drivetime).OnComplete(delegate ()
                {
                    AudioManager.instance.PlaySound("train_arrival_sound");
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);

                    transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(false);
                    transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(false);
                    transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(false);
                    transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(false);

                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-360, 5f);

                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(controllerYmin, 5);

                    transform.Find("bg").GetComponent<Image>().DOFade(1, 5).OnComplete(delegate ()
                    {
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);
                        transform.Find("kolaAnimation").gameObject.SetActive(true);
                        AudioManager.instance.PlaySound("game_completion_sound");
                        transform.Find("bg").GetComponent<Image>().DOFade(1, 3).OnComplete(delegate ()
                        {
                            SceneManager.LoadScene("Main");
                        });
                    });
                });
            });            
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (beginDetectRay == true)
        {
            // Refreshed every frame, so the readout follows the tweens that move the handle as
            // well as the player's dragging.
            transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();

            if (Input.GetMouseButton(0))
            {
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(false);

                Vector2 controllerPos = Vector2.zero;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {

                    // Only the 3D collider on bg_controller counts, so enabling or disabling that
                    // collider decides whether presses do anything.
                    if (hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
                    {
                        // A held press reaches here every frame; the flags make each leg start
                        // only on the first such frame.
                        if (isPlayfirst)
                        {
                            PlayFirstStation();
                            isPlayfirst = false;
                        }

                        if (isplaysecond)
                        {
                            PlaySecondStation();
                            isplaysecond = false;
                        }

                        // Maps the pointer into bg_controller's local space. The handle follows
                        // only while y is strictly between controllerlimit and controllerYmax;
                        // outside that band it stays where it was rather than being clamped.
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out controllerPos);
                        if (controllerPos.y > controllerlimit && controllerPos.y < controllerYmax)
                        {
                            transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, controllerPos.y);

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Computes 180/370 * (y + 170) from the handle height y and floors it. For example, -170 gives
    /// 0, -90 gives 38 and 200 gives 180. A handle below controllerYmin would give a negative
    /// result, which shows as 0. The Abs term equals minus controllerYmin only while that field is
    /// negative.
    /// </summary>
    string CalculateSpeed()
    {        
        if (Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))<0)
        {
            return "0";
        }
        else
        {
            return Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin)).ToString();
        }
    }

    /// <summary>
    /// Turns Update back on after the first leg, so that a press can start the armed second leg,
    /// and plays the start-up sound.
    /// </summary>
    public void SetDetectRay()
    {
        beginDetectRay = true;
        AudioManager.instance.PlaySound("train_start_up");
    }

    /// <summary>
    /// Has an effect only during a leg's first 12 seconds, because each leg resets drivetime to 6
    /// when it starts.
    /// </summary>
    public void SetDriveTime(int time)
    {
        drivetime = time;
    }
}
