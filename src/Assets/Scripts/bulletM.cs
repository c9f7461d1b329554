/*
 * Runs a two-leg train-driving scene on a UI object. The first drag on the cab's controller starts
 * a chain of tweens to the first station, which then shows a mask. The mask's button spawns a
 * middle-game prefab, resets the scenery and arms the second leg. The second leg ends by fading
 * the cab and destroying the object. Update raycasts only while beginDetectRay is set: it moves
 * the handle and refreshes the speed text. The isPlayfirst and isplaysecond flags start each leg
 * once, and SetDetectRay and SetDriveTime let outside code reopen input and change the timing of a
 * leg.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class bulletM : MonoBehaviour
{
	/// <summary>
	/// Handle position that counts as zero speed in CalculateSpeed; it equals the -170 the handle
	/// is tweened back to on arrival.
	/// </summary>
	private float controllerYmin = -170f;

	private float controllerYmax = 200f;

	/// <summary>
	/// Lowest y the player can drag to, so the speed cannot be lowered below about 38 by hand once
	/// the handle has been raised above this point.
	/// </summary>
	private float controllerlimit = -90f;

	/// <summary>
	/// Speed shown when the handle is at controllerYmax: 180/370*200 + 180/370*170 = 180.
	/// </summary>
	public float maxSpeed = 180f;

	private Transform trackbg;

	private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";

	private Ray ray;

	private RaycastHit hit;

	private bool isPlayfirst = true;

	/// <summary>
	/// Starts true and is cleared at the first arrival; only SetDetectRay sets it again, so input
	/// stays off between the legs.
	/// </summary>
	private bool beginDetectRay = true;

	private bool isplaysecond;

	/// <summary>
	/// Length in seconds of the second path-fill tween of a leg. It is read when that tween is
	/// created, after the first 4s + 8s, so a SetDriveTime call must come after the leg starts.
	/// </summary>
	private int drivetime;

	private static UnityEngine.Events.UnityAction ic;

	private void Awake()
	{
		// For example, 1024x768 gives 1.33 and picks the pad track, while 1920x1080 gives 1.78 and
		// picks the wide one.
		float screenWH = (float)Screen.width / (float)Screen.height;
		if (screenWH < 1.4f)
		{
			transform.Find("station1/trackbg_pad").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("station1/trackbg").gameObject.SetActive(true);
		}
	}

	private void Start()
	{
		// The cab uses a perspective camera, and every exit path sets it back to orthographic.
		Camera.main.orthographic = false;
		transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			gameObject.SetActive(false);
			Object.Destroy(gameObject);
			Camera.main.orthographic = true;
		});
		transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(delegate {
			AudioManager.instance.PlayButtonSound();
			// The prefab is stretched over the Canvas with zero offsets, unit scale and zero
			// position, so it fills the screen.
			GameObject middlegameprefab = Resources.Load(middlegameprefabPath+"bulletmiddlegame" ) as GameObject;
			middlegameprefab=Instantiate(middlegameprefab);
			middlegameprefab.transform.SetParent(GameObject.Find("Canvas").transform);
			middlegameprefab.GetComponent<RectTransform>().offsetMax=Vector2.zero;
			middlegameprefab.GetComponent<RectTransform>().offsetMin=Vector2.zero;
			middlegameprefab.transform.localScale=new Vector3(1,1,1);
			middlegameprefab.GetComponent<RectTransform>().anchoredPosition3D=Vector3.zero;
			// This puts the start house back above the view and hides the end house, ready for the
			// next leg's slide-in.
			transform.Find("track/house_begin").gameObject.SetActive(true);
			transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition=new Vector2(-628f,2800f);
			transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition=new Vector2(-705f,5039f);
			transform.Find("track/house_end").gameObject.SetActive(false);
			Camera.main.orthographic = true;
			transform.Find("bg_mask").gameObject.SetActive(false);
			transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			// This arms the second leg for the next hit on the controller. Update ignores input
			// until SetDetectRay sets beginDetectRay again.
			isplaysecond = true;
			transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;
		});
		transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(delegate
		{
			AudioManager.instance.PlaySound("train_horn_sound");
		});
		AudioManager.instance.PlaySound("train_horn_sound");
	}

	/// <summary>
	/// Each stage starts in the OnComplete of the one before. First the train runs at 40 while the
	/// start house slides away over 4s. Then it runs at 150 with trees while the path fills to 0.15
	/// over 8s and to 0.3 over drivetime. On arrival the controller is locked, the speed drops to
	/// 20 and the end house and handle slide in. The path fills to 0.4, then the train stops,
	/// point2 is marked and the mask shows.
	/// </summary>
	private void PlayFirstStation()
	{
		drivetime = 6;
		AudioManager.instance.PlayTrainSound("train_drive_away1");
		transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f);
		transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
		transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1300f, 4f).OnComplete(delegate
		{
			transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(150f);
			transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.15f, 8f).SetEase(Ease.Linear).OnComplete(delegate
			{
				transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.3f, drivetime).SetEase(Ease.Linear).OnComplete(delegate
				{
					AudioManager.instance.PlaySound("train_arrival_sound");
					transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
					transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
					transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/house_end").gameObject.SetActive(true);
					transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-587f, 5f);
					transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
					transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 5f);
					transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.4f, 5f).OnComplete(delegate
					{
						transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
						transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
						transform.Find("bg_mask").gameObject.SetActive(true);
						beginDetectRay = false;
					});
				});
			});
		});
	}

	/// <summary>
	/// This follows the same chain as PlayFirstStation, filling to 0.65, 0.8 and 1, but the fills
	/// use the default ease. It ends with the star, the completion sound and a 3s cab fade, after
	/// which the object is destroyed.
	/// </summary>
	public void PlaySecondStation()
	{
		drivetime = 6;
		transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f);
		AudioManager.instance.PlayTrainSound("train_drive_away1");
		transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
		transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1300f, 4f).OnComplete(delegate
		{
			transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(150f);
			// This turns the controller's 3D collider back on, since the first arrival disabled
			// it.
			transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(true);
			transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.65f, 8f).OnComplete(delegate
			{
				transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.8f, drivetime).OnComplete(delegate
				{
					AudioManager.instance.PlaySound("train_arrival_sound");
					transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
					transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
					transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(false);
					transform.Find("track/house_end").gameObject.SetActive(true);
					transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-587f, 5f);
					transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
					transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 5f);
					transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(1f, 5f).OnComplete(delegate
					{
						transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
						transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
						transform.Find("star").gameObject.SetActive(true);
						AudioManager.instance.PlaySound("game_completion_sound");
						transform.Find("cab").GetComponent<Image>().DOFade(1f, 3f).OnComplete(delegate
						{
							gameObject.SetActive(false);
							Object.Destroy(gameObject);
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
			transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
			if (Input.GetMouseButton(0))
			{
				Vector2 localPoint = Vector2.zero;
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// Both the tag and the name must match, so other colliders tagged "control" do not
				// drive the train.
				if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
				{
					if (isPlayfirst)
					{
						PlayFirstStation();
						isPlayfirst = false;
					}
					// isplaysecond is set only by the middle-game button, so at most one of the
					// two legs starts on a given hit.
					if (isplaysecond)
					{
						PlaySecondStation();
						isplaysecond = false;
					}
					RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out localPoint);
					// Both bounds are exclusive, and points outside them are ignored rather than
					// clamped, so the handle stays where it was last set.
					if (localPoint.y > controllerlimit && localPoint.y < controllerYmax)
					{
						transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, localPoint.y);
					}
				}
			}
		}
	}

	private string CalculateSpeed()
	{
		// This maps the handle linearly so that speed = maxSpeed*(y -
		// controllerYmin)/(controllerYmax - controllerYmin). With y=-170 it gives 0, with y=-90 it
		// gives 38.9 and floors to 38, and with y=200 it gives 180. Negative results show as "0".
		if (Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))<0)
		{
			return "0";
		}
		return Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))).ToString();
	}

	/// <summary>
	/// This reopens the controller input after the mask's button has armed the second leg.
	/// </summary>
	public void SetDetectRay()
	{
		beginDetectRay = true;
		AudioManager.instance.PlaySound("train_start_up");
	}

	public void SetDriveTime(int time)
	{
		drivetime = time;
	}
}
