/*
 * Runs the subway driving screen as two legs, each started by pressing the cab's controller and
 * played out as a chain of DOTween callbacks. Update raycasts the press, starts a leg once per
 * flag, lets the player drag the controller up and down, and shows a speed derived from its
 * height. Between legs the bg_mask button opens a mini game prefab and arms the second leg, but
 * Update stays idle until SetDetectRay is called. SetDriveTime lets trigger zones shorten the last
 * part of each leg's progress fill; leaving or finishing destroys the object and sets the main
 * camera back to orthographic.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class subwaydriveM : MonoBehaviour {

    /// <summary>
    /// Controller height at rest and at zero speed; CalculateSpeed maps this height to 0, and each
    /// arrival animates the controller back here.
    /// </summary>
    private float controllerYmin = -170f;
    /// <summary>
    /// Top of the drag range and the height that reads as maxSpeed.
    /// </summary>
    private float controllerYmax = 200f;
    /// <summary>
    /// Lowest height the player can drag to; each leg's start animates the controller here, which
    /// CalculateSpeed shows as 38.
    /// </summary>
    private float controllerlimit = -90f;
    /// <summary>
    /// Only scales the displayed number; the track's own speed is set separately through
    /// TrackController.
    /// </summary>
    public float maxSpeed = 180f; //最大速度
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Gates so each leg starts only once: isPlayfirst begins true, while isplaysecond is set by
    /// the mini game button.
    /// </summary>
    private bool isPlayfirst = true;
    private Transform trackbg;
    private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";
    private bool isplaysecond;
    /// <summary>
    /// Seconds for the last part of the progress fill; reset to 6 when a leg starts and lowered by
    /// SetDriveTime. It is read only when that fill tween is created, so a later change does not
    /// alter a fill already running.
    /// </summary>
    private int drivetime;
    /// <summary>
    /// While false, Update neither refreshes the speed text nor reads input.
    /// </summary>
    private bool beginDetectRay = true;


    private void Awake()
    {
        // Screens narrower than 1.4:1 (4:3 gives 1.33) use the tablet background, while 16:9
        // (1.78) uses the normal one; only the chosen one is activated and kept in trackbg for the
        // fades.
        float ratiowh = (float)Screen.width / (float)Screen.height;
        if(ratiowh<1.4f)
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

    void Start () {
        AudioManager.instance.PlaySound("train_start_up");
        // Perspective camera for the drive; the return button and the end of the second leg both
        // set it back to orthographic.
        Camera.main.orthographic = false;
        // Leaving at any point plays the button sound, asks ADManager for an interstitial and
        // destroys the whole screen, tweens included in the callbacks it owns.
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            Destroy(gameObject);
            Camera.main.orthographic = true;
        });
        // This button sits in bg_mask, which is shown only after the first leg ends. The loaded
        // prefab is stretched to fill the Canvas with zero offsets, the station images are reset
        // to the first-station look, the mask is hidden and both controller colliders are
        // re-enabled so the next press can start the second leg.
        transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlayButtonSound();
            GameObject go = Resources.Load(middlegameprefabPath + "subwaymiddlegame") as GameObject;
            go = Instantiate(go);
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            transform.Find("station1").GetComponent<Image>().color = new Color32(255,255,255,255);
            transform.Find("station2").GetComponent<Image>().color = new Color32(255,255,255,0);
            transform.Find("station3").GetComponent<Image>().color = new Color32(255,255,255,0);
            Camera.main.orthographic = true;
            transform.Find("bg_mask").gameObject.SetActive(false);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            isplaysecond = true;
            transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;
        });
        transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlaySound("train_horn_sound");
        });
        // The tip starts on the controller and moves 80 units up every 2 seconds, restarting
        // forever, until Update hides it on the first press.
        if(TipsManager.instance.GetisShowTips()&&TipsManager.instance.Getlevel1drivegame())
        {           
            transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition.y + 80, 2f).SetLoops(-1, LoopType.Restart);
            transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// Tween order: station1 grows toward the camera and fades in, the scene crossfades through
    /// station_bg into the tunnel, the track runs at 180 with its extra elements, the bar fills to
    /// 0.2 in 5 s and to 0.4 in drivetime seconds, then a second crossfade brings the arrival
    /// station. The end stops the track, returns the controller to -170, marks point2 reached,
    /// shows bg_mask and switches Update off.
    /// </summary>
    void PlayFirstStation()
    {
        drivetime = 6;
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 1.5f);
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
        transform.Find("station1").GetComponent<RectTransform>().DOAnchorPos3D(new Vector3(0, 0, -360), 2.5f);
        transform.Find("station1").GetComponent<Image>().DOFade(1f, 1).OnComplete(() => {
            trackbg.GetComponent<Image>().DOFade(0f, 1.5f);
            transform.Find("station_bg").GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() => {
                transform.Find("station1").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                transform.Find("station1").GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                transform.Find("bg").GetComponent<Image>().color = new Color32(58, 43, 58, 255);
                trackbg.GetComponent<Image>().DOFade(1f, 2);
                transform.Find("station_bg").GetComponent<Image>().DOFade(0f, 2f).OnComplete(() => {
                    // Re-enabled only once the tunnel is on screen; disabled again at arrival so
                    // raycasts stop hitting it.
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(180f);
                    transform.Find("track/part0/otherElement").gameObject.SetActive(true);
                    transform.Find("track/part1/otherElement").gameObject.SetActive(true);
                    transform.Find("track/part2/otherElement").gameObject.SetActive(true);
                    transform.Find("track/part3/otherElement").gameObject.SetActive(true);
                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(255,255,255,0);
                    // With drivetime 6 the bar takes 5 + 6 = 11 seconds to reach 0.4; a highSpeed
                    // zone setting 2 before this first fill completes makes it 7.
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.2f, 5).OnComplete(() => {
                        transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.4f, drivetime).OnComplete(() => {
                             trackbg.GetComponent<Image>().DOFade(0f, 2);
                        transform.Find("station_bg").GetComponent<Image>().DOFade(1f, 2f).OnComplete(() => {
                                AudioManager.instance.PlaySound("train_arrival_sound");
                                transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                                transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part3/otherElement").gameObject.SetActive(false);
                                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                transform.Find("station3").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                                transform.Find("bg").GetComponent<Image>().color = new Color32(135, 120, 135, 255);
                                transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
                                transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                                transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 3f);
                                trackbg.GetComponent<Image>().DOFade(1f, 3f);
                                transform.Find("station_bg").GetComponent<Image>().DOFade(0f, 3f).OnComplete(() => {
                                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(41,41,41,0);
                                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
                                    // Copying point1's sprite onto point2 marks the first stop as
                                    // reached on the route map.
                                    transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                                    transform.Find("bg_mask").gameObject.SetActive(true);
                                    // Input stays off from here until SetDetectRay is called, so
                                    // the press that begins the second leg is not read before
                                    // that.
                                    beginDetectRay = false;
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Same opening and arrival sequence as PlayFirstStation, but the bar runs from 0.4 to 0.6 in 5
    /// s and then to 1 in drivetime seconds. The end marks point3, shows the star, plays the
    /// completion sound and fades bg in before destroying the screen and restoring the orthographic
    /// camera.
    /// </summary>
    public void PlaySecondStation()
    {
        drivetime = 6;        
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 1.5f);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
        transform.Find("station1").GetComponent<RectTransform>().DOAnchorPos3D(new Vector3(0, 0, -360), 2.5f);
        transform.Find("station1").GetComponent<Image>().DOFade(1f, 1).OnComplete(() => {
            trackbg.GetComponent<Image>().DOFade(0f, 1.5f);
            transform.Find("station_bg").GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() => {
                transform.Find("station1").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                transform.Find("station1").GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                transform.Find("bg").GetComponent<Image>().color = new Color32(58, 43, 58, 255);
                trackbg.GetComponent<Image>().DOFade(1f, 2);
                transform.Find("station_bg").GetComponent<Image>().DOFade(0f, 2f).OnComplete(() => {
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(180f);
                    transform.Find("track/part0/otherElement").gameObject.SetActive(true);
                    transform.Find("track/part1/otherElement").gameObject.SetActive(true);
                    transform.Find("track/part2/otherElement").gameObject.SetActive(true);
                    transform.Find("track/part3/otherElement").gameObject.SetActive(true);
                    transform.Find("station_bg").GetComponent<Image>().color = new Color32(255,255,255,0);
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.6f, 5).OnComplete(() => {
                        transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(1f, drivetime).OnComplete(() => {
                             trackbg.GetComponent<Image>().DOFade(0f, 2);
                        transform.Find("station_bg").GetComponent<Image>().DOFade(1f, 2f).OnComplete(() => {
                                AudioManager.instance.PlaySound("train_arrival_sound");
                                transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                                transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                                transform.Find("track/part3/otherElement").gameObject.SetActive(false);
                                transform.Find("station2").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                transform.Find("station3").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                                transform.Find("bg").GetComponent<Image>().color = new Color32(135, 120, 135, 255);
                                transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
                                transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                                transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 3f);
                                trackbg.GetComponent<Image>().DOFade(1f, 3f);
                                transform.Find("station_bg").GetComponent<Image>().DOFade(0f, 3f).OnComplete(() => {
                                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
                                    transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                                    transform.Find("star").gameObject.SetActive(true);
                                    AudioManager.instance.PlaySound("game_completion_sound");
                                    transform.Find("bg").GetComponent<Image>().DOFade(1f, 3f).OnComplete(() =>
                                    {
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

    void Update () {
        if (beginDetectRay)
        {
            // The speed text refreshes every frame, so it follows the controller while tweens move
            // it too.
            transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
            if (Input.GetMouseButton(0))
            {
                // Any held press hides the hint, even one off the controller.
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(false);
                Vector2 localPos = Vector2.zero;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    // Only a 3D collider on bg_controller tagged control counts; Physics.Raycast
                    // does not hit the controller's BoxCollider2D.
                    if (hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
                    {
                        // Each flag is cleared right after its call, so a held button starts its
                        // leg once.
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
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out localPos);
                        // Strict bounds: a point at or beyond -90 or 200 leaves the controller at
                        // its last height instead of clamping it.
                        if (localPos.y > controllerlimit && localPos.y < controllerYmax)
                        {
                            transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, localPos.y);
                        }                               
                    }
                }
            }
        }                           
    }
    /// <summary>
    /// Linear map from controller height y: factor = 180 / (200 + 170) ≈ 0.486, and speed =
    /// floor(0.486 * y + 0.486 * 170). So y = -170 gives 0, y = -90 gives 38 and y = 200 gives 180;
    /// a negative result, for heights below -170, shows as 0.
    /// </summary>
    string CalculateSpeed()
    {
        if (Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin)) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + (maxSpeed / (controllerYmax - controllerYmin)) * Mathf.Abs(controllerYmin)) < 0)
        {
            return "0";
        }
        return Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin)) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + (maxSpeed / (controllerYmax - controllerYmin)) * Mathf.Abs(controllerYmin)).ToString();
    }

    public void SetDetectRay()
    {
        beginDetectRay = true;
        AudioManager.instance.PlaySound("train_start_up");
    }

    /// <summary>
    /// For the subway this is called by trainSoundCollider; a value set before a leg starts is
    /// overwritten by that leg's reset to 6.
    /// </summary>
    public void SetDriveTime(int time)
    {
        drivetime = time;
    }
}
