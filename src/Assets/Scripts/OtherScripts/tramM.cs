/*
 * Runs a two-leg tram ride screen in which dragging a throttle handle starts each leg and drives
 * the speed readout, while DOTween chains scroll station buildings, set the track's speed and fill
 * a route-progress image. Update raycasts the held mouse against the controller's 3D collider; the
 * first hit starts the first leg, and once the middle-game button sets isplaysecond, the next hit
 * starts the second. The first leg ends by showing bg_mask and turning raycasting off, so input
 * stays dead until SetDetectRay is called. The second leg ends by fading in bg and destroying the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class tramM : MonoBehaviour
{
    private Transform trackbg;
    /// <summary>
    /// controllerYmin and controllerYmax are the ends of the speed scale used by CalculateSpeed.
    /// controllerlimit is the lowest y a drag may set, so by hand the handle reaches only -90,
    /// though tweens still move it to -170 on arrival.
    /// </summary>
    private float controllerYmin = -170f;
    private float controllerYmax = 200f;
    private float controllerlimit = -90f;
    /// <summary>
    /// Speed shown when the handle sits at controllerYmax.
    /// </summary>
    public float maxSpeed = 180f;
    private Ray ray;
    private RaycastHit hit;
    private bool isplaysecond;
    private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";
    /// <summary>
    /// Seconds for the middle fill step of each leg; it is read when that tween is built, after the
    /// 4 s departure and 8 s fill.
    /// </summary>
    private int drivetime;
    /// <summary>
    /// Makes only the first controller hit start the first leg.
    /// </summary>
    private bool isPlayfirst = true;
    /// <summary>
    /// Gates all of Update; false after the first leg until SetDetectRay sets it again.
    /// </summary>
    private bool beginDetectRay = true;
    void Start()
    {
        // Perspective only while this screen is open; each exit path sets orthographic back.
        Camera.main.orthographic = false;
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            Destroy(gameObject);
            Camera.main.orthographic = true;
            

        });
        // Opens the middle game on the Canvas and readies the second leg: house_begin returns to
        // its start spot and house_end is hidden and reset to the same spot, ready to slide in
        // again.
        transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            GameObject gm = Resources.Load(middlegameprefabPath + "trammiddlegame") as GameObject;
            gm = Instantiate(gm);
            gm.transform.SetParent(GameObject.Find("Canvas").transform);
            // Zero offsets make the rect match its anchors, so the prefab fills the Canvas area
            // its anchors cover.
            gm.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            gm.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            gm.transform.localScale = new Vector3(1f, 1f, 1f);
            gm.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            transform.Find("track/house_begin").gameObject.SetActive(true);
            transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition = new Vector3(524f, 1084f);
            transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition = new Vector3(524f, 1084f);
            transform.Find("track/house_end").gameObject.SetActive(false);

            Camera.main.orthographic = true;
            transform.Find("bg_mask").gameObject.SetActive(false);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            // Arms the second leg; it only starts once raycasting is on again and the controller
            // is pressed.
            isplaysecond = true;
            transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;

        });
        transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlaySound("train_horn_sound");
        });
        AudioManager.instance.PlaySound("train_horn_sound");
    }
    void PlayFirstStation()
    {
        //第一個車站
        drivetime = 6;
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        // Eases the handle to -90, the lowest drag spot, as the tram pulls out.
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
        // Chain with defaults: 4 s departure at speed 40, then speed 100 and fill to 0.15 over 8
        // s, to 0.3 over drivetime (6 s), then 5 s of arrival to 0.4, about 23 s in all.
        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1000f, 4f).OnComplete(delegate () {
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100f);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.15f, 8).OnComplete(delegate () {
                transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.3f, drivetime).OnComplete(delegate () {
                    AudioManager.instance.PlaySound("train_arrival_sound");
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-860f, 5f);
                    
                    // Physics.Raycast hits only 3D colliders, so turning off this BoxCollider
                    // stops drags from overriding the handle's glide to -170.
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 5f);
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.4f, 5)  .OnComplete(delegate () {
                   

                        // Giving point2 the sprite of point1 marks the first station as reached.
                        transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
                        // The mask holds the middle-game button that sets up the second leg.
                        transform.Find("bg_mask").gameObject.SetActive(true);
                        beginDetectRay = false;

                        
                    });
                });
           });
        });
    }
       
    /// <summary>
    /// Same timing shape as the first leg, but the fill runs from 0.4 through 0.65 and 0.8 to 1,
    /// and the end shows the star, plays the completion sound and fades in bg over 3 s before
    /// closing the screen.
    /// </summary>
    public void PlaySecondStation()
    {

        drivetime = 6;
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f);
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1000f, 4f).OnComplete(delegate () {
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100f);
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.65f, 8).OnComplete(delegate () {
    
            transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.8f, drivetime).OnComplete(delegate () {
                AudioManager.instance.PlaySound("train_arrival_sound");
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-860f, 5f);
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 5f);
                    transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(1f, 5).OnComplete(delegate () {
                        transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
                        transform.Find("star").gameObject.SetActive(true);
                        AudioManager.instance.PlaySound("game_completion_sound");
                        transform.Find("bg").GetComponent<Image>().DOFade(1, 3).OnComplete(delegate () {
                            gameObject.SetActive(false);
                            Destroy(gameObject);
                            Camera.main.orthographic = true;
                            
                        });




                    });
               });
            });
        });
        
    }
    /// <summary>
    /// Each frame while enabled, refresh the speed text; while the left button is held, only a hit
    /// on an object named bg_controller tagged control counts.
    /// </summary>
    void Update()
    {
        if (beginDetectRay)
        {
            transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
            if (Input.GetMouseButton(0))
            {
                Vector2 out_pos = Vector2.zero;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
                    {
                        // Both flags are cleared right after use, so holding the button does not
                        // restart a leg every frame.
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
                        // Converts the mouse to the controller's local space; only y is used.
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out out_pos);

                        // Bounds are exclusive: a point outside (-90, 200) leaves the handle where
                        // it was, with no clamping.
                        if (out_pos.y > controllerlimit && out_pos.y < controllerYmax)
                        {
                            transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, out_pos.y);
                        }


                    }
                }
            }


        }
    }

    /// <summary>
    /// Maps handle y linearly, v = maxSpeed/(Ymax-Ymin)*(y+|Ymin|), floored. With 180/370 ≈ 0.486:
    /// y = -90 gives 38.9 → "38", y = 200 gives "180", y = -170 gives 0.
    /// </summary>
    private string CalculateSpeed()
    {
        //maxSpeed :k=controllerYmax-controllerYmin:y
        //(maxSpeed/(controllerYmax - controllerYmin)*y)+maxSpeed/(Ymax-Ymin)*|Ymin|=v
        if (Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin)) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + (maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))) < 0)
        {
            return "0";
        }
        return Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin)) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + (maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))).ToString();
    }
    public void SetDetectRay()
    {
        beginDetectRay = true;
        // Resumes input for the next leg, with a start-up sound.
        AudioManager.instance.PlaySound("train_start_up");
    }
    public void SetDriveTime(int time)
    {
        // Only affects a leg whose middle fill tween has not been built yet.
        drivetime = time;
    }

}
