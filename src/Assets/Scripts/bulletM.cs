using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class bulletM : MonoBehaviour
{
	private float controllerYmin = -170f;

	private float controllerYmax = 200f;

	private float controllerlimit = -90f;

	public float maxSpeed = 180f;

	private Transform trackbg;

	private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";

	private Ray ray;

	private RaycastHit hit;

	private bool isPlayfirst = true;

	private bool beginDetectRay = true;

	private bool isplaysecond;

	private int drivetime;

	private static UnityEngine.Events.UnityAction ic;

	private void Awake()
	{
		float num = (float)Screen.width / (float)Screen.height;
		if (num < 1.4f)
		{
			base.transform.Find("station1/trackbg_pad").gameObject.SetActive(value: true);
		}
		else
		{
			base.transform.Find("station1/trackbg").gameObject.SetActive(value: true);
		}
	}

	private void Start()
	{
		Camera.main.orthographic = false;
		base.transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			base.gameObject.SetActive(value: false);
			Object.Destroy(base.gameObject);
			Camera.main.orthographic = true;
		});
		base.transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(delegate {
			AudioManager.instance.PlayButtonSound();
			GameObject gameObject = Resources.Load(middlegameprefabPath+"bulletmiddlegame" ) as GameObject;
			gameObject=Instantiate(gameObject);
			gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
			gameObject.GetComponent<RectTransform>().offsetMax=Vector2.zero;
			gameObject.GetComponent<RectTransform>().offsetMin=Vector2.zero;
			gameObject.transform.localScale=new Vector3(1,1,1);
			gameObject.GetComponent<RectTransform>().anchoredPosition3D=Vector3.zero;
			base.transform.Find("track/house_begin").gameObject.SetActive(value: true);
			base.transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition=new Vector2(-628f,2800f);
			base.transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition=new Vector2(-705f,5039f);
			base.transform.Find("track/house_end").transform.gameObject.SetActive(value: false);
			Camera.main.orthographic = true;
			base.transform.Find("bg_mask").gameObject.SetActive(value: false);
			base.transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			isplaysecond = true;
			base.transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;
		});
		base.transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(delegate
		{
			AudioManager.instance.PlaySound("train_horn_sound");
		});
		AudioManager.instance.PlaySound("train_horn_sound");
	}

	private void PlayFirstStation()
	{
		drivetime = 6;
		AudioManager.instance.PlayTrainSound("train_drive_away1");
		base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f);
		base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
		base.transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1300f, 4f).OnComplete(delegate
		{
			base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(150f);
			base.transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.15f, 8f).SetEase(Ease.Linear).OnComplete(delegate
			{
				base.transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.3f, drivetime).SetEase(Ease.Linear).OnComplete(delegate
				{
					AudioManager.instance.PlaySound("train_arrival_sound");
					base.transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
					base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
					base.transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/house_end").gameObject.SetActive(value: true);
					base.transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-587f, 5f);
					base.transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
					base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 5f);
					base.transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.4f, 5f).OnComplete(delegate
					{
						base.transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = base.transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
						base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
						base.transform.Find("bg_mask").gameObject.SetActive(value: true);
						beginDetectRay = false;
					});
				});
			});
		});
	}

	public void PlaySecondStation()
	{
		drivetime = 6;
		base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f);
		AudioManager.instance.PlayTrainSound("train_drive_away1");
		base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
		base.transform.Find("track/house_begin").GetComponent<RectTransform>().DOAnchorPosY(-1300f, 4f).OnComplete(delegate
		{
			base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(150f);
			base.transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			base.transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(value: true);
			base.transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.65f, 8f).OnComplete(delegate
			{
				base.transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(0.8f, drivetime).OnComplete(delegate
				{
					AudioManager.instance.PlaySound("train_arrival_sound");
					base.transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
					base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
					base.transform.Find("track/part0/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/part1/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/part2/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/part3/otherElement/tree_left").gameObject.SetActive(value: false);
					base.transform.Find("track/house_end").gameObject.SetActive(value: true);
					base.transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-587f, 5f);
					base.transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
					base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 5f);
					base.transform.Find("cabelement/path/path").GetComponent<Image>().DOFillAmount(1f, 5f).OnComplete(delegate
					{
						base.transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = base.transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
						base.transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
						base.transform.Find("star").gameObject.SetActive(value: true);
						AudioManager.instance.PlaySound("game_completion_sound");
						base.transform.Find("cab").GetComponent<Image>().DOFade(1f, 3f).OnComplete(delegate
						{
							base.gameObject.SetActive(value: false);
							Object.Destroy(base.gameObject);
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
			base.transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = CalculateSpeed();
			if (Input.GetMouseButton(0))
			{
				Vector2 localPoint = Vector2.zero;
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag == "control" && hit.collider.gameObject.name == "bg_controller")
				{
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
					RectTransformUtility.ScreenPointToLocalPointInRectangle(base.transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out localPoint);
					if (localPoint.y > controllerlimit && localPoint.y < controllerYmax)
					{
						base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, localPoint.y);
					}
				}
			}
		}
	}

	private string CalculateSpeed()
	{
		if (Mathf.FloorToInt(maxSpeed / (controllerYmax - controllerYmin) * base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))<0)
		{
			return "0";
		}
		return Mathf.FloorToInt((maxSpeed / (controllerYmax - controllerYmin) * base.transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + maxSpeed / (controllerYmax - controllerYmin) * Mathf.Abs(controllerYmin))).ToString();
	}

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
