/*
 * Drives a two-leg train ride on a UI canvas. Holding the pointer on the throttle area starts a
 * leg, dragging moves the throttle knob, and a speed readout is derived from the knob's height
 * each frame. Each leg is one long chain of DOTween callbacks: it fades between the track and
 * station backgrounds, sets the TrackController speed, fills the route progress image and stops at
 * a station. After the first leg, input stops and a mask with a button appears; that button opens
 * a separate middle-game prefab and arms the second leg, which also needs SetDetectRay before
 * input resumes. Finishing the second leg shows a star and then destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class underseatrainM : MonoBehaviour
{
    Ray ray;
    RaycastHit hit;
    /// <summary>
    /// Knob heights that map to speed 0 and maxSpeed in CalculateSpeed; -170 is also where the knob
    /// is parked at each arrival.
    /// </summary>
    float controllerYmin = -170f;
    float controllerYmax = 200f;
    /// <summary>
    /// Lower bound for dragging, set above controllerYmin so the knob can't be pulled below -90 by
    /// hand; with maxSpeed 180 that height reads as 38.
    /// </summary>
    float controllerlimit = -90;
    /// <summary>
    /// The track background Awake picked for the screen shape; each leg fades it out and back in
    /// around every station change.
    /// </summary>
    Transform trackbg;
    /// <summary>
    /// Set by the middle-game button; the next press on the throttle then starts the second leg and
    /// clears it.
    /// </summary>
    bool isplaysecond;
    /// <summary>
    /// Seconds for the second half of each leg's progress fill. Each leg resets it to 6, and
    /// SetDriveTime can change it. The value only counts if set before that fill tween is created,
    /// about 8.5 s into a leg (1 + 1.5 + 1 + 5 s of earlier tweens).
    /// </summary>
    int drivetime;
    /// <summary>
    /// 小火车可生成的最大的速度
    /// </summary>
    public float maxSpeed = 180;
    /// <summary>
    /// Folder under a Resources directory from which the middle-game prefab is loaded by name.
    /// </summary>
    string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";
    /// <summary>
    /// True until the first throttle press starts the first leg, so that leg runs once.
    /// </summary>
    bool isPlayfirst = true;
    /// <summary>
    /// Gates all of Update: both the speed readout and throttle input. It is cleared when the first
    /// leg ends, and only SetDetectRay sets it back.
    /// </summary>
    bool beginDetectRay = true;
    void Awake()
    {
        // Cast to float so the ratio isn't integer division; for example, 2048x1536 gives 1.33 and
        // picks trackbg_pad, while 1920x1080 gives 1.78 and picks trackbg.
        float screenWH = (float)Screen.width / Screen.height;
        if (screenWH < 1.4f)
        {
            transform.Find("trackbg_pad").gameObject.SetActive(true);
            trackbg = transform.Find("trackbg_pad");
        }
        else
        {
            transform.Find("trackbg").gameObject.SetActive(true);
            trackbg = transform.Find("trackbg");
        }

    }
    void Start()
    {
        // Perspective while the ride runs; the return button, the middle-game button and
        // completion each turn orthographic back on.
        Camera.main.orthographic = false;

        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            // Deactivated first because Destroy only takes effect at the end of the frame, so
            // nothing on this object keeps running until then.
            gameObject.SetActive(false);
            Destroy(gameObject);
            Camera.main.orthographic = true;

        });
        transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.instance.PlayButtonSound();
            // Loads the middle-game prefab and stretches it over the Canvas: zero offsets on both
            // corners, unit scale and no anchored offset.
            GameObject prb = Resources.Load(middlegameprefabPath + "underseatrainmiddlegame") as GameObject;
            GameObject go = Instantiate(prb);
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            // Resets the screen to the state the second leg expects: station1 visible, station2
            // and station3 hidden, and the house hidden and moved back to y 5973 so its arrival
            // slide to 250 can play again.
            transform.Find("stationrotate/station1").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            transform.Find("station3").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            transform.Find("track/house").gameObject.SetActive(false);
            transform.Find("track/house").GetComponent<RectTransform>().anchoredPosition = new Vector2(-502, 5973);
            Camera.main.orthographic = true;
            // Hides the mask, re-enables both colliders that the first leg's arrival disabled, and
            // arms the second leg. Throttle input stays off until SetDetectRay sets beginDetectRay
            // again.
            transform.Find("bg_mask").gameObject.SetActive(false);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            isplaysecond = true;
            transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;
        });
        transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.instance.PlaySound("train_horn_sound");
        });

        AudioManager.instance.PlaySound("train_horn_sound");
    }
    /// <summary>
    /// First leg, run as nested tween callbacks so each step waits for the previous one. Departure
    /// moves the knob to -90, sets speed 20, and slides and fades in station1. A fade to station_bg
    /// follows, then the run at speed 180 with scenery on and station2 shown. The route fills to
    /// 0.2 over 5 s, then to 0.4 over drivetime, and a second fade to station_bg covers the arrival
    /// and stop.
    /// </summary>
    void PlayFirstStation()
    {
        drivetime = 6;
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90, 1.5f);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
        transform.Find("stationrotate/station1").GetComponent<RectTransform>().DOAnchorPosY(-400, 2.5f);
        // Nothing after this point runs until this 1 s fade ends; every later step hangs off an
        // OnComplete.
        transform.Find("stationrotate/station1").GetComponent<Image>().DOFade(1.0f, 1.0f).OnComplete(() => {
            trackbg.GetComponent<Image>().DOFade(0, 1.5f);
            transform.Find("station_bg").GetComponent<Image>().DOFade(1.0f, 1.5f).OnComplete(() => {
                // Swapped while station_bg covers the track, so the speed jump, scenery and
                // station change are hidden behind the fade.
                transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(180);
                transform.Find("track/part0/otherElement").gameObject.SetActive(true);
                transform.Find("track/part1/otherElement").gameObject.SetActive(true);
                transform.Find("track/part2/otherElement").gameObject.SetActive(true);
                transform.Find("track/part3/otherElement").gameObject.SetActive(true);
                transform.Find("stationrotate/station1").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                transform.Find("stationrotate/station1").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-12.0f, 0, -50);
                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                transform.Find("bg").GetComponent<Image>().color = new Color32(58, 43, 58, 255);
                trackbg.GetComponent<Image>().DOFade(1, 1.0f);
                transform.Find("station_bg").GetComponent<Image>().DOFade(0.0f, 1.0f).OnComplete(() => {
                    // The throttle collider is turned back on for the run, so raycasts in Update
                    // can move the knob again.
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    // Route fill for this leg: to 0.2 in 5 s, then to 0.4 in drivetime seconds;
                    // drivetime is read only when the second tween is built.
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.2f, 5).OnComplete(() => {
                        transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.4f, drivetime).OnComplete(() => {
                            trackbg.GetComponent<Image>().DOFade(0, 2.0f);
                            transform.Find("station_bg").GetComponent<Image>().DOFade(1.0f, 2.0f).OnComplete(() => {
                                AudioManager.instance.PlaySound("train_arrival_sound");
                                // Arrival: controls and scenery go off, station3 is shown, speed
                                // drops to 20, and the knob slides back to -170 so the readout
                                // falls to 0 over 3 s.
                                transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                                transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part3/otherElement").gameObject.SetActive(false);
                                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                transform.Find("station3").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                                transform.Find("bg").GetComponent<Image>().color = new Color32(135, 120, 135, 255);
                                transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
                                transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                                transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 3f);
                                trackbg.GetComponent<Image>().DOFade(1.0f, 3.0f);
                                transform.Find("station_bg").GetComponent<Image>().DOFade(0.0f, 3.0f).OnComplete(() => {
                                    transform.Find("track/house").gameObject.SetActive(true);
                                    // Once the house has slid in, the mask with the middle-game
                                    // button appears and Update stops reading input.
                                    transform.Find("track/house").GetComponent<RectTransform>().DOAnchorPosY(250, 2.0f).OnComplete(() => {
                                        transform.Find("bg_mask").gameObject.SetActive(true);
                                        beginDetectRay = false;
                                    });
                                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(41, 41, 41, 0);
                                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);
                                    // Point2 takes point1's sprite to mark the first stop as
                                    // reached.
                                    transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                                });
                            });
                        });
                    });
                });
            });
        });


    }
    /// <summary>
    /// Second leg, the same chain as PlayFirstStation with four differences. The route fill runs to
    /// 0.8 and then 1.0, and the arrival fades take 2 s instead of 3. The end shows the star and
    /// closes the screen instead of showing the mask.
    /// </summary>
    public void PlaySecondStation() {
        drivetime = 6;
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90, 1.5f);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
        transform.Find("stationrotate/station1").GetComponent<RectTransform>().DOAnchorPosY(-400, 2.5f);
        transform.Find("stationrotate/station1").GetComponent<Image>().DOFade(1.0f, 1.0f).OnComplete(() => {
            trackbg.GetComponent<Image>().DOFade(0, 1.5f);
            transform.Find("station_bg").GetComponent<Image>().DOFade(1.0f, 1.5f).OnComplete(() => {
                transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(180);
                transform.Find("track/part0/otherElement").gameObject.SetActive(true);
                transform.Find("track/part1/otherElement").gameObject.SetActive(true);
                transform.Find("track/part2/otherElement").gameObject.SetActive(true);
                transform.Find("track/part3/otherElement").gameObject.SetActive(true);
                transform.Find("stationrotate/station1").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                transform.Find("stationrotate/station1").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-12.0f, 0, -50);
                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                transform.Find("bg").GetComponent<Image>().color = new Color32(58, 43, 58, 255);
                trackbg.GetComponent<Image>().DOFade(1, 1.0f);
                transform.Find("station_bg").GetComponent<Image>().DOFade(0.0f, 1.0f).OnComplete(() => {
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    // Fill continues from where the first leg left it (0.4): up to 0.8 in 5 s,
                    // then to the full bar in drivetime seconds.
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.8f, 5).OnComplete(() => {
                        transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(1.0f, drivetime).OnComplete(() => {
                            trackbg.GetComponent<Image>().DOFade(0, 2.0f);
                            transform.Find("station_bg").GetComponent<Image>().DOFade(1.0f, 2.0f).OnComplete(() => {
                                AudioManager.instance.PlaySound("train_arrival_sound");
                                transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                                transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part3/otherElement").gameObject.SetActive(false);
                                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                transform.Find("station3").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                                transform.Find("bg").GetComponent<Image>().color = new Color32(135, 120, 135, 255);
                                transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
                                transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                                transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 2.0f);
                                trackbg.GetComponent<Image>().DOFade(1.0f, 2.0f);
                                transform.Find("station_bg").GetComponent<Image>().DOFade(0.0f, 2.0f).OnComplete(() => {
                                  
                                    transform.Find("track/house").gameObject.SetActive(true);
                                    transform.Find("track/house").GetComponent<RectTransform>().DOAnchorPosY(250, 2.0f);
                                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(41, 41, 41, 0);
                                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);
                                    // Point3 marks the second stop as reached; the star and
                                    // completion sound follow.
                                    transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                                    transform.Find("star").gameObject.SetActive(true);
                                    AudioManager.instance.PlaySound("game_completion_sound");

                                    // bg fades to full alpha over 3 s, and then the whole screen
                                    // is removed in the same deactivate-then-destroy order as the
                                    // return button.
                                    transform.Find("bg").GetComponent<Image>().DOFade(1, 3.0f).OnComplete(()=> {
                                        gameObject.SetActive(false);
                                        Destroy(gameObject);
                                        Camera.main.orthographic = true;

                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }
   
    // Update is called once per frame
    void Update()
    {
        // The readout is rewritten every frame from the knob's height, so tweens that move the
        // knob also move the number.
        if (beginDetectRay)
        {
            transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
            if (Input.GetMouseButton(0))
            {
                Vector2 mPos = Vector2.zero;
                // A 3D physics raycast from the pointer. The object hit must be both named
                // bg_controller and tagged control, and it only counts while the button is held.
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
                    {
                        // The first press on the throttle starts whichever leg is pending. Each
                        // flag is cleared so that holding the button doesn't restart the leg every
                        // frame.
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
                        // Pointer position in bg_controller's local space. The knob follows it
                        // vertically only while y is strictly between -90 and 200; otherwise it
                        // stays where it is.
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out mPos);
                        if (mPos.y> controllerlimit && mPos.y < controllerYmax)
                        {
                            transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, mPos.y);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Maps the knob's height linearly onto 0..maxSpeed as maxSpeed/370 × (y + 170). With maxSpeed
    /// 180: y -170 gives 0, y -90 gives 38.9 floored to 38, y 0 gives 82, and y 200 gives 180. A
    /// negative result is shown as 0.
    /// </summary>
    string CalculateSpeed() {
       
        if (Mathf.FloorToInt((maxSpeed/(controllerYmax-controllerYmin)) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + (maxSpeed / (controllerYmax - controllerYmin)) * Mathf.Abs(controllerYmin)) < 0) { return "0"; }
        return Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin)) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + (maxSpeed / (controllerYmax - controllerYmin)) * Mathf.Abs(controllerYmin)).ToString();
    }
    /// <summary>
    /// Turns input and the readout back on and plays the start-up sound. The second leg can't start
    /// without this, since the first leg's end cleared beginDetectRay.
    /// </summary>
    public void SetDetectRay() {
        beginDetectRay = true;
        AudioManager.instance.PlaySound("train_start_up");
    }
    /// <summary>
    /// Overrides the second fill duration of the current leg. It only has effect before that tween
    /// starts, since each leg sets 6 when it begins.
    /// </summary>
    public void SetDriveTime(int time) {
        drivetime = time;
    }
}
