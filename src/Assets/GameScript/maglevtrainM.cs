/*
 * Runs a two-leg train-driving screen in which the player drags a throttle lever to start each
 * leg. Update reads mouse presses through a 3D raycast, moves the lever and shows a speed worked
 * out from the lever height. The first drag on the lever starts PlayFirstStation, a chain of
 * DOTween callbacks that drives the track, scenery and route progress bar to the first stop. It
 * then stops input and shows a mask whose button opens a middle game and arms the second leg.
 * Input resumes only after SetDetectRay is called, and the next drag runs PlaySecondStation, which
 * ends by fading the cab in and destroying this object.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class maglevtrainM : MonoBehaviour
{
	/// <summary>
	/// Switches the main camera to perspective for this screen, wires the buttons, and sounds the
	/// horn once on open.
	/// </summary>
	private void Start()
	{
		Camera.main.orthographic = false;
		// The return button and the end of PlaySecondStation both destroy this object and put the
		// camera back to orthographic.
		transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate ()
		{
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");

			gameObject.SetActive(false);
			UnityEngine.Object.Destroy(gameObject);
			Camera.main.orthographic = true;

		});
		// Opens the middle game over the whole Canvas and sets up the second leg: houses back to
		// their start spots, the mask hidden and the lever colliders on again.
		transform.Find("bg_mask/bg/btn_middlegame").GetComponent<Button>().onClick.AddListener(delegate ()
		{
			AudioManager.instance.PlayButtonSound();
			GameObject middlegameprefab = Resources.Load(this.middlegameprefabPath + "maglevtrainmiddlegame") as GameObject;
			middlegameprefab = UnityEngine.Object.Instantiate<GameObject>(middlegameprefab);
			middlegameprefab.transform.SetParent(GameObject.Find("Canvas").transform);
			middlegameprefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			middlegameprefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			middlegameprefab.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			middlegameprefab.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			transform.Find("track/house_begin").gameObject.SetActive(true);
			transform.Find("track/house_begin").GetComponent<RectTransform>().anchoredPosition = new Vector3(-125f, 159.84f);
			transform.Find("track/house_end").GetComponent<RectTransform>().anchoredPosition = new Vector3(141f, 472.1f);
			transform.Find("track/house_end").gameObject.SetActive(false);
			Camera.main.orthographic = true;
			transform.Find("bg_mask").gameObject.SetActive(false);
			transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			// Arms the second leg, but beginDetectRay is still false from the end of the first
			// leg, so dragging does nothing until SetDetectRay is called.
			this.isplaysecond = true;
			transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = true;

		});
		transform.Find("cabelement/btn_horn").GetComponent<Button>().onClick.AddListener(delegate ()
		{
			AudioManager.instance.PlaySound("train_horn_sound");

		});
		AudioManager.instance.PlaySound("train_horn_sound");
		// When tips are on for this level, a hint sits on the lever and rises 80 units every 2
		// seconds, looping without end until the first press in Update hides it.
		if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel2drivegame())
		{
			transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition;
			transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("cabelement/bg_controller/tip").GetComponent<RectTransform>().anchoredPosition.y + 80,2,false).SetLoops(-1, LoopType.Restart);
			transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(true);
			
		}

	}

	/// <summary>
	/// Drives the first leg as nested tweens, each stage starting in the OnComplete of the one
	/// before it: pull away (4 s), cruise while the bar fills to 0.15 (8 s), then to 0.3 (drivetime
	/// s), then arrive while it fills to 0.4 (5 s).
	/// </summary>
	private void PlayFirstStation()
	{

		// Resets any earlier SetDriveTime value; the tween that uses drivetime is built about 12 s
		// later, so a SetDriveTime call in that gap still changes the cruise length.
		this.drivetime = 6;
		AudioManager.instance.PlayTrainSound("train_drive_away1");
		transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f,false);
		transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
		ShortcutExtensions46.DOAnchorPosY(transform.Find("track/house_begin").GetComponent<RectTransform>(), -700f, 4f,false).OnComplete(delegate
		{
			transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(160f);
			transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			transform.Find("track/part0/otherElement").gameObject.SetActive(true);
			transform.Find("track/part1/otherElement").gameObject.SetActive(true);
			transform.Find("track/part2/otherElement").gameObject.SetActive(true);
			transform.Find("track/part3/otherElement").gameObject.SetActive(true);
			transform.Find("Clouds").gameObject.SetActive(true);
			ShortcutExtensions46.DOAnchorPosX(transform.Find("Clouds/cloud1").GetComponent<RectTransform>(), -600f, 4f,false);
			ShortcutExtensions46.DOAnchorPosX(transform.Find("Clouds/cloud2").GetComponent<RectTransform>(), -1000f, 3f,false);
			ShortcutExtensions46.DOAnchorPosX(transform.Find("Clouds/cloud3").GetComponent<RectTransform>(), 900f, 4f,false);
			ShortcutExtensions46.DOFillAmount(transform.Find("cabelement/path/path").GetComponent<Image>(), 0.15f, 8f).OnComplete(delegate
			{
				ShortcutExtensions46.DOFillAmount(transform.Find("cabelement/path/path").GetComponent<Image>(), 0.3f, this.drivetime).OnComplete(delegate
				{
					AudioManager.instance.PlaySound("train_arrival_sound");
					// On arrival, the lever's 2D collider and the bg_controller box collider are
					// turned off, and the lever is tweened to -170, where CalculateSpeed gives 0.
					transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
					transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
					transform.Find("track/part0/otherElement").gameObject.SetActive(false);
					transform.Find("track/part1/otherElement").gameObject.SetActive(false);
					transform.Find("track/part2/otherElement").gameObject.SetActive(false);
					transform.Find("track/part3/otherElement").gameObject.SetActive(false);
					transform.Find("track/house_end").gameObject.SetActive(true);
					transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-400f, 5f,false);
					transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
					transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 5f,false);
					ShortcutExtensions46.DOFillAmount(transform.Find("cabelement/path/path").GetComponent<Image>(), 0.4f, 5f).OnComplete(delegate
					{
						transform.Find("cabelement/path/point2").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
						transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
						transform.Find("bg_mask").gameObject.SetActive(true);
						// Stops Update from reading input and refreshing the speed text until
						// SetDetectRay turns it back on.
						this.beginDetectRay = false;
					});
				});
			});
		});
	}

	/// <summary>
	/// Same staged chain as PlaySecondStation's first-leg twin, but the bar goes 0.65, 0.8, then 1,
	/// and the arrival ends the game instead of showing the mask.
	/// </summary>
	public void PlaySecondStation()
	{
		this.drivetime = 6;
		transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-90f, 4f,false);
        AudioManager.instance.PlayTrainSound("train_drive_away1");
        transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(40f);
		ShortcutExtensions46.DOAnchorPosY(transform.Find("track/house_begin").GetComponent<RectTransform>(), -700f, 4f,false).OnComplete(delegate
		{
			// Turns the starting house fully transparent once it has scrolled off.
			transform.Find("track/house_begin").GetComponent<Image>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
			transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(160f);
			transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = true;
			transform.Find("track/part0/otherElement").gameObject.SetActive(true);
			transform.Find("track/part1/otherElement").gameObject.SetActive(true);
			transform.Find("track/part2/otherElement").gameObject.SetActive(true);
			transform.Find("track/part3/otherElement").gameObject.SetActive(true);
			transform.Find("Clouds").gameObject.SetActive(true);
			ShortcutExtensions46.DOAnchorPosX(transform.Find("Clouds/cloud1").GetComponent<RectTransform>(), -600f, 4f,false);
			ShortcutExtensions46.DOAnchorPosX(transform.Find("Clouds/cloud2").GetComponent<RectTransform>(), -1000f, 3f,false);
			ShortcutExtensions46.DOAnchorPosX(transform.Find("Clouds/cloud3").GetComponent<RectTransform>(), 900f, 4f,false);
			ShortcutExtensions46.DOFillAmount(transform.Find("cabelement/path/path").GetComponent<Image>(), 0.65f, 8f).OnComplete(delegate
			{
				ShortcutExtensions46.DOFillAmount(transform.Find("cabelement/path/path").GetComponent<Image>(), 0.8f, this.drivetime).OnComplete(delegate
				{
					AudioManager.instance.PlaySound("train_arrival_sound");
					transform.Find("cabelement/bg_controller/controller").GetComponent<BoxCollider2D>().enabled = false;
					transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(20f);
					transform.Find("track/part0/otherElement").gameObject.SetActive(false);
					transform.Find("track/part1/otherElement").gameObject.SetActive(false);
					transform.Find("track/part2/otherElement").gameObject.SetActive(false);
					transform.Find("track/part3/otherElement").gameObject.SetActive(false);
					transform.Find("track/house_end").gameObject.SetActive(true);
					transform.Find("track/house_end").GetComponent<RectTransform>().DOAnchorPosY(-400f, 5f,false);
					transform.Find("cabelement/bg_controller").GetComponent<BoxCollider>().enabled = false;
					transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().DOAnchorPosY(-170f, 5f,false);
					ShortcutExtensions46.DOFillAmount(transform.Find("cabelement/path/path").GetComponent<Image>(), 1f, 5f).OnComplete(delegate
					{
						transform.Find("cabelement/path/point3").GetComponent<Image>().sprite = transform.Find("cabelement/path/point1").GetComponent<Image>().sprite;
						transform.Find("track").GetComponent<TrackController>().SetCurrentSpeed(0f);
						transform.Find("star").gameObject.SetActive(true);
						AudioManager.instance.PlaySound("game_completion_sound");
						// The cab image fades to full alpha over 3 s, and only then is the screen
						// torn down.
						ShortcutExtensions46.DOFade(transform.Find("cab").GetComponent<Image>(), 1f, 3f).OnComplete(delegate
						{
							gameObject.SetActive(false);
							UnityEngine.Object.Destroy(gameObject);
							Camera.main.orthographic = true;
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// Works only while beginDetectRay is true. The speed text is refreshed every frame, and the
	/// lever moves only while the left button is held over bg_controller.
	/// </summary>
	private void Update()
	{
		if (this.beginDetectRay)
		{
			transform.Find("cabelement/Speed/txt_current").GetComponent<Text>().text = this.CalculateSpeed();
			if (Input.GetMouseButton(0))
			{
				transform.Find("cabelement/bg_controller/tip").gameObject.SetActive(false);
				Vector2 localPos = Vector2.zero;
				this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// Requires a 3D collider tagged "control" and named "bg_controller"; that is the
				// BoxCollider that the station methods turn on and off.
				if (Physics.Raycast(this.ray, out this.hit) && this.hit.collider.gameObject.tag == "control" && this.hit.collider.gameObject.name == "bg_controller")
				{
					// Each flag is cleared after one use, so a held press starts each leg only
					// once; isplaysecond is set only by the middle-game button.
					if (this.isPlayfirst)
					{
						this.PlayFirstStation();
						this.isPlayfirst = false;
					}
					if (this.isplaysecond)
					{
						this.PlaySecondStation();
						this.isplaysecond = false;
					}
					// Converts the mouse point into bg_controller's local space, so localPos.y is
					// directly comparable with the lever limits.
					RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.Find("cabelement/bg_controller").GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out localPos);
					// Both bounds are strict. The player can't drag below -90, the height the
					// pull-away tween sets, or up to 200, though tweens can still move the lever
					// to -170.
					if (localPos.y > this.controllerlimit && localPos.y < this.controllerYmax)
					{
						transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, localPos.y);
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps lever height linearly onto 0..maxSpeed, since slope k = 180/(200-(-170)) ≈ 0.486 and
	/// speed = k*y + k*170; for example y = -90 gives 38.9, floored to "38", y = -170 gives 0, and
	/// y = 200 gives 180.
	/// </summary>
	private string CalculateSpeed()
	{
		// Any height below controllerYmin would give a negative result, so it is shown as "0".
		if (Mathf.FloorToInt(this.maxSpeed / (this.controllerYmax - this.controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + this.maxSpeed / (this.controllerYmax - this.controllerYmin) * Mathf.Abs(this.controllerYmin)) < 0)
		{
			return "0";
		}
		return Mathf.FloorToInt(this.maxSpeed / (this.controllerYmax - this.controllerYmin) * transform.Find("cabelement/bg_controller/controller").GetComponent<RectTransform>().anchoredPosition.y + this.maxSpeed / (this.controllerYmax - this.controllerYmin) * Mathf.Abs(this.controllerYmin)).ToString();
	}

	/// <summary>
	/// Turns input back on after the first leg and plays the start-up sound.
	/// </summary>
	public void SetDetectRay()
	{
		this.beginDetectRay = true;
		AudioManager.instance.PlaySound("train_start_up");
	}



	/// <summary>
	/// Sets how long, in seconds, the cruising part of the bar fill lasts; both station methods
	/// reset it to 6 when they start.
	/// </summary>
	public void SetDriveTime(int time)
	{
		this.drivetime = time;
	}

	/// <summary>
	/// Lever heights in bg_controller's local units. Only controllerYmin and controllerYmax enter
	/// the speed formula, while controllerlimit is only the lowest height the player can drag to.
	/// </summary>
	private float controllerYmin = -170f;

	private float controllerYmax = 200f;

	private float controllerlimit = -90f;

	public float maxSpeed = 180f;

	private string middlegameprefabPath = "DriveMiddlegame/GamePrefab/";

	/// <summary>
	/// isPlayfirst starts true and isplaysecond starts false, so the first valid drag always runs
	/// the first leg.
	/// </summary>
	private bool isPlayfirst = true;

	private bool beginDetectRay = true;

	private Transform trackbg;

	private Ray ray;

	private RaycastHit hit;

	private bool isplaysecond;

	private int drivetime;
}
