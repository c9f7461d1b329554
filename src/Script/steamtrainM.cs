/*
 * Runs a steam-train cab screen where the player drags a lever whose height sets the displayed
 * speed. The first press on the lever starts a scripted trip built from chained DOTween callbacks
 * that scroll houses, toggle track scenery and change the TrackController speed. That trip ends by
 * stopping the track, showing bg_mask and turning off Update's input handling. The mask's button
 * spawns the steamfuel prefab and arms a second trip, which ends with a completion animation and a
 * return to the Main scene. After the first trip, input comes back only through SetDetectRay, and
 * SetDriveTime changes how long a trip's cruising stretch lasts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 蒸汽火车
public class steamtrainM : MonoBehaviour
{
    /// <summary>
    /// 最小值
    /// </summary>
    private float controllerYmin = -170;

    /// <summary>
    /// 最大值
    /// </summary>
    private float controllerYmax = 200;

    /// <summary>
    /// Lower bound for dragging the lever. Update moves the lever only when the touch's local y is
    /// strictly above this and below controllerYmax, so the player can't pull it under -90, even
    /// though trips tween it down to controllerYmin (-170), the zero-speed position.
    /// </summary>
    private float controllerlimit = -90;

    private Transform trackbg;

    /// <summary>
    /// 最大速度
    /// </summary>
    public float maxSpeed = 180f;

    private Ray ray;

    private RaycastHit hit;

    /// <summary>
    /// Folder under Resources from which the steamfuel prefab is loaded when the middle-game button
    /// is pressed.
    /// </summary>
    private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";

    /// <summary>
    /// True until the first valid press on the lever, which starts PlayFirstStation once.
    /// </summary>
    private bool isPlayfirst = true;

    /// <summary>
    /// Set by the middle-game button; the next valid press on the lever starts PlaySecondStation
    /// and clears it.
    /// </summary>
    private bool isplaysecond = false;

    /// <summary>
    /// Seconds of cruising before arrival. Both trips reset it to 6, and it is read only when that
    /// wait's tween is created, 12 s into a trip (4 s departure plus 8 s), so a later change has no
    /// effect on the current trip.
    /// </summary>
    private int drivetime = 0;

    /// <summary>
    /// Gates input and the speed-text refresh in Update; cleared when the first trip finishes and
    /// set again by SetDetectRay.
    /// </summary>
    private bool beginDetectRay = true;

    void Start()
    {
        // Perspective during the cab view; the middle-game button switches the camera to
        // orthographic.
        Camera.main.orthographic = false;

        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            SceneManager.LoadScene("Main");
        });

        // Opens the fuel minigame over the Canvas and resets the scene for the second trip.
        // Zeroing both offsets stretches the prefab's RectTransform to fill its new parent, and
        // the start and end houses go back to their starting positions.
        transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            GameObject game = Resources.Load(middlegameprefabPath + "steamfuel") as GameObject;
            game = Instantiate(game);
            game.transform.SetParent(GameObject.Find("Canvas").transform);
            game.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            game.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            game.transform.localScale = new Vector3(1, 1, 1);
            game.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            transform.Find("track/house_begin").gameObject.SetActive(true);
            transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition = new Vector3(-572, 829);
            transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition = new Vector3(-597, 2553);
            transform.Find("track/house_end").gameObject.SetActive(false);

            Camera.main.orthographic = true;

            transform.Find("bg_mask").gameObject.SetActive(false);

            // Re-enables the lever area's 3D collider, which Update's Physics.Raycast must hit;
            // the first trip disabled it on arrival.
            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
            isplaysecond = true;
            transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;
        });

        transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("train_horn_sound");
        });

        AudioManager.instance.PlaySound("train_horn_sound");

        // When tips are on and either level flag is set, a hint placed on the lever bobs 80 units
        // upward over 2 s and restarts forever; Update hides it on the first press.
        if (TipsManager.instance.GetisShowTips())
        {
            if (TipsManager.instance.Getlevel1drivegame())
            {
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition =
                transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition.y + 80, 2f).SetLoops(-1);
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(true);
            }
            else if (TipsManager.instance.Getlevel2drivegame())
            {
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition =
                transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition;
                transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition.y + 80, 2f).SetLoops(-1);
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs the first trip as one callback chain. A 4 s departure at track speed 40 leads into
    /// cruising at speed 100 with scenery and clouds. After 8 s plus drivetime, an arrival slows to
    /// 20, brings in house_end and returns the lever to -170 over 5 s. Finally the track stops,
    /// bg_mask shows and input turns off.
    /// </summary>
    private void PlayFirstStation()
    {
        drivetime = 6;
        AudioManager.instance.PlayTrainSound("truck_sound1");
        // -90 equals controllerlimit, so the lever lands at the lowest point the player can drag
        // it to; CalculateSpeed shows 38 there.
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90, 4f);

        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40);

        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-360, 4f).OnComplete(() =>
        {
            transform.Find("track/part0/otherElement").gameObject.SetActive(true);
            transform.Find("track/part1/otherElement").gameObject.SetActive(true);
            transform.Find("track/part2/otherElement").gameObject.SetActive(true);
            transform.Find("track/part3/otherElement").gameObject.SetActive(true);
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100);

            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;

            transform.Find("Clouds").gameObject.SetActive(true);
            transform.Find("Clouds/cloud1").GetComponent<RectTransform>().DOAnchorPosX(750, 3f);
            transform.Find("Clouds/cloud2").GetComponent<RectTransform>().DOAnchorPosX(-1000, 4f);

            // This 8 s fade and the following drivetime fade act as the timers for the cruising
            // stretch, since each step runs in the previous tween's OnComplete.
            transform.Find("station1").GetComponent<Image>().DOFade(1, 8f).OnComplete(() =>
            {
                transform.Find("station1").GetComponent<Image>().DOFade(1, drivetime).OnComplete(() =>
                {

                    AudioManager.instance.PlaySound("train_arrival_sound");
                    transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
                    transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part3/otherElement").gameObject.SetActive(false);
                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(20, 5f);

                    // Disabling the 3D collider makes Update's raycast miss, so the player can't
                    // move the lever while it is tweened back to -170.
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 5f);

                    // The 5 s fill matches the house_end and lever tweens, so the final stop
                    // happens once both have settled.
                    transform.Find("station1").GetComponent<Image>().DOFillAmount(1, 5f).OnComplete(() =>
                    {
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);
                        transform.Find("bg_mask").gameObject.SetActive(true);
                        // Stops Update from reading input and refreshing the speed text until
                        // SetDetectRay is called.
                        beginDetectRay = false;
                    });
                });
            });
        });
    }

    /// <summary>
    /// Follows the same timeline as PlayFirstStation, but the arrival sound and disabling of the
    /// lever's 2D collider wait until after the 5 s slowdown. At the end it shows kolaAnimation,
    /// plays the completion sound, fades bg in over 3 s and then loads Main.
    /// </summary>
    public void PlaySecondStation()
    {
        drivetime = 6;
        AudioManager.instance.PlayTrainSound("truck_sound1");
        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90, 4f);
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40);
        transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-360, 4f).OnComplete(() =>
        {
            transform.Find("track/part0/otherElement").gameObject.SetActive(true);
            transform.Find("track/part1/otherElement").gameObject.SetActive(true);
            transform.Find("track/part2/otherElement").gameObject.SetActive(true);
            transform.Find("track/part3/otherElement").gameObject.SetActive(true);
            transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(100);

            transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;

            transform.Find("Clouds").gameObject.SetActive(true);
            transform.Find("Clouds/cloud1").GetComponent<RectTransform>().DOAnchorPosX(750, 3f);
            transform.Find("Clouds/cloud2").GetComponent<RectTransform>().DOAnchorPosX(-1000, 4f);

            transform.Find("station1").GetComponent<Image>().DOFade(1, 8f).OnComplete(() =>
            {
                transform.Find("station1").GetComponent<Image>().DOFade(1, drivetime).OnComplete(() =>
                {
                    transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20);
                    transform.Find("track/part0/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part1/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part2/otherElement").gameObject.SetActive(false);
                    transform.Find("track/part3/otherElement").gameObject.SetActive(false);
                    transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
                    transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170, 5f);

                    transform.Find("track/house_end").gameObject.SetActive(true);
                    transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(20, 5f);


                    transform.Find("station1").GetComponent<Image>().DOFillAmount(1, 5f).OnComplete(() =>
                    {
                        AudioManager.instance.PlaySound("train_arrival_sound");
                        transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
                        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0);
                        transform.Find("kolaAnimation").gameObject.SetActive(true);
                        AudioManager.instance.PlaySound("game_completion_sound");
                        transform.Find("bg").GetComponent<Image>().DOFade(1, 3f).OnComplete(() =>
                        {
                            SceneManager.LoadScene("Main");
                        });
                    });
                });
            });
        });
    }

    void Update()
    {
        if (beginDetectRay)
        {
            transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
            // Checks that button 0 is held, so dragging works on every frame of a continued press,
            // not only on the press frame.
            if (Input.GetMouseButton(0))
            {
                transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(false);
                Vector2 currentpos = Vector2.zero;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The hit must be the object named bg_controller with tag control. The trip flags
                // are checked only on such a hit, so a trip starts when the player touches the
                // lever area.
                if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
                {
                    if (isPlayfirst)
                    {
                        PlayFirstStation();
                        isPlayfirst = false;
                    }

                    // Checked after isPlayfirst in the same frame; only the middle-game button
                    // sets isplaysecond, which happens after the first trip.
                    if (isplaysecond)
                    {
                        PlaySecondStation();
                        isplaysecond = false;
                    }

                    // Converts the pointer into bg_controller's local space so its y compares
                    // directly with the lever's anchoredPosition range.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out currentpos);
                    // Out-of-range positions are ignored rather than clamped, so a fast drag past
                    // either end leaves the lever where it last was.
                    if (currentpos.y > controllerlimit && currentpos.y < controllerYmax)
                    {
                        transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(0, currentpos.y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 计算速度
    /// </summary>
    private string CalculateSpeed()
    {
        // Maps lever y linearly from [-170, 200] to [0, maxSpeed] and floors it. The scale is
        // 180/370 ≈ 0.486 per unit plus an offset of 0.486 × 170 ≈ 82.7. So y = -170 gives 0, y =
        // 0 gives 82, and the top end reaches about 180. Any y below -170 would give a negative
        // result, which is shown as "0".
        if (Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y
            + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin)) < 0)
        {
            return "0";
        }
        else
            return (Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y
            + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))).ToString();
    }

    /// <summary>
    /// 设置是否可以拖动
    /// </summary>
    public void SetDetectRay()
    {
        // Restores Update's input handling; beginDetectRay also starts true, so this matters only
        // after the first trip has turned it off.
        beginDetectRay = true;
        AudioManager.instance.PlaySound("train_start_up");
    }

    /// <summary>
    /// 设置时间
    /// </summary>
    public void SetDriveTime(int time)
    {
        // Affects a trip only if called within its first 12 s, before the cruising wait's tween is
        // created, and each trip start overwrites the value with 6.
        drivetime = time;
    }
}
