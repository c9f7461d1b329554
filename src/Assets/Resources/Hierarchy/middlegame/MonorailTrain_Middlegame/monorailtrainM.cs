/*
 * Drives a monorail cab screen through two station legs. Holding the pointer on the lever's
 * collider starts the first leg, and Update then moves the lever with the pointer and turns its
 * height into the speed readout. Each leg is a chain of DOTween callbacks that speeds the track
 * up, fills the route bar, then slows to a stop. After the first leg, input stops and the mask's
 * button loads a middle-game prefab and arms the second leg. That leg starts only after
 * SetDetectRay turns input back on, and its end fades the cab in and destroys this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class monorailtrainM : MonoBehaviour
{
    //trackbg
    private Transform trackbg;

    /// 射线
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Set by the middle-game button; Update runs PlaySecondStation on the next lever press and
    /// clears it.
    /// </summary>
    private bool isplaysecond;

    /// <summary>
    /// Seconds for the second route-bar tween of a leg. It is read only when the first 8-second
    /// fill completes, so a SetDriveTime call counts only after the leg starts (which resets it to
    /// 6) and before that fill ends.
    /// </summary>
    private int drivetime;

    /// <summary>
    /// Lever heights in the controller's local space: Ymin is the zero-speed rest height the
    /// arrival tween returns to, Ymax the top, and together they scale CalculateSpeed.
    /// </summary>
    private float controllerYmin = -170;
    private float controllerYmax = 200;
    /// <summary>
    /// Lowest height a drag may set, so dragging cannot take the readout below 38; it matches the
    /// launch tween target.
    /// </summary>
    private float controllerlimit = -90;
    public float maxSpeed = 180;//动车速度为180km/h
    /// <summary>
    /// Cleared after the first press so the first leg runs once.
    /// </summary>
    bool isPlayfirst = true;
    private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";

    /// <summary>
    /// Gates Update: it turns false when the first leg ends, which freezes the speed text and
    /// ignores input until SetDetectRay.
    /// </summary>
    private bool beginDetectRay = true;
    private void Start()
    {
        // Perspective while the cab runs; the return button, the middle-game button and the end of
        // the second leg each set it back to orthographic.
        Camera.main.orthographic = false;
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.instance.PlayButtonSound();

            ADManager.instance.ShowInterstitialVideoAd("homepage");
            // Deactivated first so it vanishes at once, since Destroy completes only at frame end.
            gameObject.SetActive(false);
            Destroy(this.gameObject);

            Camera.main.orthographic = true;

        });

        transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.instance.PlayButtonSound();

            GameObject tmpgo = Resources.Load(middlegameprefabPath + "monorailtrainmiddlegame") as GameObject;


            // Replaces the loaded asset reference with the scene copy.
            tmpgo = Instantiate(tmpgo);

            tmpgo.transform.SetParent(GameObject.Find("Canvas").transform);
            // Zero offsets make the rect match its anchors, and scale and position are reset after
            // re-parenting.
            tmpgo.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            tmpgo.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            tmpgo.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            tmpgo.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            // Puts the departure building back at its start and parks the arrival building hidden
            // above view, so the second leg replays the same animation.
            transform.Find("track/house_begin").gameObject.SetActive(true);
            transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition =new Vector3(-285, 904);

            transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition = new Vector3(356, 5498);
            transform.Find("track/house_end").gameObject.SetActive(false);

            Camera.main.orthographic = true;
            transform.Find("bg_mask").gameObject.SetActive(false);

            // Re-enables the colliders the first arrival turned off so a press can hit
            // bg_controller again; the second leg still waits for SetDetectRay because Update is
            // gated.
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            isplaysecond = true;

            transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;



        });

        //鸣笛
        transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(()=> { AudioManager.instance.PlaySound("train_horn_sound"); });

        AudioManager.instance.PlaySound("train_horn_sound");
    }

    /// <summary>
    /// Runs leg one as nested tweens. A 4 s launch moves the lever to -90, sets track speed 40 and
    /// slides the building off. Cruise at 100 with scenery and clouds fills the bar to 0.15 over 8
    /// s, then to 0.3 over drivetime s. A 5 s arrival eases the lever to -170, speed to 20 and the
    /// bar to 0.4. It ends at speed 0 with point2 marked, the mask shown and input stopped.
    /// </summary>
    private void PlayFirstStation()
    {
        drivetime = 6;

        AudioManager.instance.PlayTrainSound("train_drive_away1");

        // -90 maps to a readout of floor(180/370*80) = 38.
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90, 4);


        //开始加速前进
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40);
        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-700, 4).OnComplete(() => {
            // Alpha 0 hides the building while leaving it active.
            transform.Find("track/house_begin").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100);
            this.transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;

            transform.Find("track/part0/otherElement").gameObject.SetActive(true);
            transform.Find("track/part1/otherElement").gameObject.SetActive(true);
            transform.Find("track/part2/otherElement").gameObject.SetActive(true);
            transform.Find("track/part3/otherElement").gameObject.SetActive(true);
            transform.Find("Clouds").gameObject.SetActive(true);

            transform.Find("Clouds/cloud1").GetComponent<RectTransform>().DOAnchorPosX(-600, 4);
            transform.Find("Clouds/cloud2").GetComponent<RectTransform>().DOAnchorPosX(-1000, 3);
            transform.Find("Clouds/cloud3").GetComponent<RectTransform>().DOAnchorPosX(900, 4);
            transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.15f, 8).OnComplete(() => {
                transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.3f, drivetime).OnComplete(() => {
                    AudioManager.instance.PlaySound("train_arrival_sound");
                    // Drag input is shut off so the slow-down tweens below own the lever.
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;

                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
                    transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part3/otherElement").gameObject.SetActive(false);

                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-370, 5);
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 5);
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.4f, 5).OnComplete(()=> {
                        // Copies point1's sprite onto point2 to mark the reached stop.
                        transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);


                        transform.Find("bg_mask").gameObject.SetActive(true);
                        beginDetectRay = false;
                    });

                });
            });


        });


    }

    /// <summary>
    /// Same sequence as PlayFirstStation over the bar's later span (0.65, 0.8, 1). Instead of
    /// stopping input, it ends by showing the star, playing the completion sound and fading the cab
    /// in over 3 s before removing this object.
    /// </summary>
    public void PlaySecondStation()
    {
        drivetime = 6;
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90, 4);
        AudioManager.instance.PlayTrainSound("train_drive_away1");


        //开始加速前进
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40);
        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-700, 4).OnComplete(() => {
            transform.Find("track/house_begin").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100);
            this.transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;

            transform.Find("track/part0/otherElement").gameObject.SetActive(true);
            transform.Find("track/part1/otherElement").gameObject.SetActive(true);
            transform.Find("track/part2/otherElement").gameObject.SetActive(true);
            transform.Find("track/part3/otherElement").gameObject.SetActive(true);
            transform.Find("Clouds").gameObject.SetActive(true);

            transform.Find("Clouds/cloud1").GetComponent<RectTransform>().DOAnchorPosX(-600, 4);
            transform.Find("Clouds/cloud2").GetComponent<RectTransform>().DOAnchorPosX(-1000, 3);
            transform.Find("Clouds/cloud3").GetComponent<RectTransform>().DOAnchorPosX(900, 4);
            transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.65f, 8).OnComplete(() => {
                transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.8f, drivetime).OnComplete(() => {
                    AudioManager.instance.PlaySound("train_arrival_sound");
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;

                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
                    transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part3/otherElement").gameObject.SetActive(false);

                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-370, 5);
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 5);
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(1, 5).OnComplete(() => {
                        transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);


                        transform.Find("star").gameObject.SetActive(true);
                        AudioManager.instance.PlaySound("game_completion_sound");
                        // Destroying only after the fade keeps the finished scene on screen for
                        // those 3 s.
                        transform.Find("cab").GetComponent<Image>().DOFade(1, 3).OnComplete(() => {
                            gameObject.SetActive(false);
                            Destroy(this.gameObject);
                            Camera.main.orthographic = true;
                        });
                    });
                });
            });


        });


    }

    private void Update()
    {
        if (beginDetectRay)
        {
            // Refreshed every frame while active, so tweened lever moves also show in the readout.
            transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
            if (Input.GetMouseButton(0))
            {
                Vector2 localPos = Vector2.zero;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The 3D raycast needs the BoxCollider on bg_controller; arrival disables it, so
                // presses do nothing during a stop.
                if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
                {
                    // On the very first press isplaysecond is still false, so only the first leg
                    // starts; each flag is cleared so its leg runs once.
                    if (isPlayfirst == true)
                    {
                        PlayFirstStation();

                        isPlayfirst = false;


                    }

                    if (isplaysecond == true)
                    {
                        PlaySecondStation();

                        isplaysecond = false;
                    }


                    // Converts the pointer into the controller background's local space; the lever
                    // follows its y only strictly inside (-90, 200) and otherwise stays where it
                    // is.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(),
                       Input.mousePosition, Camera.main, out localPos);

                    if (localPos.y > controllerlimit && localPos.y < controllerYmax)
                    {
                        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(0, localPos.y);
                    }
                }




            }
        }

    }

    /// <summary>
    /// Linear map of lever y from [-170, 200] to [0, 180]: speed = 180/370*(y+170), floored. For
    /// example, y=-90 gives 38.9, shown as 38.
    /// </summary>
    private string CalculateSpeed()
    {
        float result = Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) *
            transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin));
        // Below -170 the value turns negative and shows 0; the returned expression repeats the
        // first.
        if (result < 0)
        {
            return "0";
        }
        return Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) *
            transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin)).ToString();


    }

    /// <summary>
    /// Public entry that resumes input after the first leg; the next lever press then starts the
    /// second leg if the middle-game button armed it.
    /// </summary>
    public void SetDetectRay()
    {
        beginDetectRay = true;
        AudioManager.instance.PlaySound("train_start_up");
    }

    /// <summary>
    /// Overrides drivetime; it changes a leg only within the window described at the field.
    /// </summary>
    public void SetDriveTime(int time)
    {
        drivetime = time;
    }



}
