/*
 * Runs a UI drag-and-drop assembly mini-game: the player picks a train and a cargo box from panels
 * that slide up, drags each onto its slot, then drags the trailer's good into the box, after which
 * a train animation plays and a drive-game prefab is loaded onto the Canvas. Awake wires the plus
 * buttons that open each panel and set currentTarget and targetPos. Update then polls the mouse: a
 * press raycasts to pick an item into the shared "target" drag image, and a release compares that
 * image's anchored position with targetPos. SucceedStepNum counts placements, and at two it
 * unlocks the good. currentDriveGame, set when a train is picked, decides the closing animation
 * and the prefab that is loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LitJson;

public class lionTransportM : MonoBehaviour
{
	/// <summary>
	/// Resources folder prefix; Update appends "car1" to "car6" to load the picked train's texture.
	/// </summary>
	private string trainTexPath = "TransportGame/alltrain/";
	/// <summary>
	/// Resources folder for box textures; Update appends "lion_boxN" for the box and "lion_doorN"
	/// for its matching door.
	/// </summary>
	private string boxTexPath = "TransportGame/1_animal/box/";
	/// <summary>
	/// Once true, Update ignores all input; it is set only by a successful drop of the good.
	/// </summary>
	private bool GameisEnd;
	/// <summary>
	/// Scratch texture reused by every pick branch; in the box branches it is overwritten by the
	/// door texture after the box sprite has been built from it.
	/// </summary>
	private Texture2D ingredientTex;
	/// <summary>
	/// Anchored position the dragged image must be released near; the plus buttons set it to the
	/// head or goods slot, and picking the good sets it to the goods slot.
	/// </summary>
	private Vector2 targetPos = Vector2.zero;
	/// <summary>
	/// Scratch copy of the drag image's anchored position, used to rewrite it with z zeroed.
	/// </summary>
	private Vector2 finaltarget = Vector2.zero;
	/// <summary>
	/// Counts successful train and box drops; both drop branches test for 2, so the good unlocks
	/// after both placements in either order.
	/// </summary>
	private int SucceedStepNum;
	/// <summary>
	/// Drop tolerance in anchored units, compared with strict less-than; with 200 and targetPos
	/// (0,0), a release at (150,0) succeeds and one at (250,0) fails.
	/// </summary>
	public int distanceThreshold = 200;
	/// <summary>
	/// One of "train", "box", "goods" or empty; the mouse-release branch in Update uses it to pick
	/// what a successful drop does, and each success clears it so the same step can't run twice.
	/// </summary>
	private string currentTarget = string.Empty;
	private string drivegamePrefabpath = "DriveGame/GamePrefab/";
	/// <summary>
	/// "icetrain" or "steamtrain", set when a train is picked; it is both the prefab name under
	/// drivegamePrefabpath and the switch for which engine sound and animation play.
	/// </summary>
	private string currentDriveGame = string.Empty;
	/// <summary>
	/// Localized UI strings loaded by RefreshText and indexed by English key.
	/// </summary>
	private JsonData jsonData;

	/// <summary>
	/// Shows a bobbing hint when tips are on for this level, and wires the two plus buttons and the
	/// return button.
	/// </summary>
	void Awake ()
	{
		if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel1Transportgame()) {
			transform.Find ("tip").gameObject.SetActive (true);
			// Moves the tip up 20 units over 1 s and loops without end; the plus buttons and any
			// press in Update kill this tween.
			transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPosY(transform.Find ("tip").GetComponent<RectTransform> ().anchoredPosition.y+20, 1).SetLoops(-1);
		}
		// Opens the train panel and disables the goods plus button so only one choice runs at a
		// time; the drop target becomes the head slot.
		transform.Find ("head/btn_plus").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound ();
			// The tip is hidden by alpha rather than deactivated, so after the panel reaches y=90
			// in 0.5 s it can reappear at (0,-320) and loop toward the slot as a drag hint.
			transform.Find ("tip").GetComponent<RectTransform>().DOKill();
			transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,0);
			transform.Find("choosetrain").GetComponent<RectTransform>().DOAnchorPosY(90,0.5f).OnComplete(()=>{
				transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
				transform.Find ("tip").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -320);
				transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find ("head").GetComponent<RectTransform>().anchoredPosition,1).SetLoops(-1);
			});
			transform.Find ("goods/btn_plus").GetComponent<Button> ().enabled = false;
			currentTarget = "train";
			targetPos = transform.Find ("head").GetComponent<RectTransform> ().anchoredPosition;
		});

		// Mirror of the head plus button for the box panel, aiming drops at the goods slot and
		// disabling the head plus button.
		transform.Find ("goods/btn_plus").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound ();
			transform.Find ("tip").GetComponent<RectTransform>().DOKill();
			transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,0);
			transform.Find("choosebox").GetComponent<RectTransform>().DOAnchorPosY(90,0.5f).OnComplete(()=>{
				transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
				transform.Find ("tip").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -320);
				transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find ("goods").GetComponent<RectTransform>().anchoredPosition,1).SetLoops(-1);
			});
			transform.Find ("head/btn_plus").GetComponent<Button> ().enabled = false;
			currentTarget = "box";
			targetPos = transform.Find ("goods").GetComponent<RectTransform> ().anchoredPosition;
		});

		// Shows an interstitial ad, then leaves for the Main scene.
		transform.Find ("btn_return").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			SceneManager.LoadScene ("Main");
		});
	}

	/// <summary>
	/// Runs after Awake: fills the lock panel's price and preview text, sets lock badges, then
	/// wires the lock panel's buttons and the animation skip button.
	/// </summary>
	void Start ()
	{
		RefreshText ();
		ShowLock ();
		transform.Find ("lock/btn_buy").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound ();
			IapManager.instance.BuyAllTrain ();
		});

		transform.Find ("lock/btn_preview").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound ();
			AdmobManager.instance.PlayInterstitial ();
		});

		transform.Find ("lock/btn_quit").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound ();
			// Closing the lock panel goes through ShowLock, which hides it and refreshes the
			// badges in case a purchase changed them.
			ShowLock();
		});

		// Skips the closing train animation; pausing the head/train fade stops its OnComplete in
		// Update, so the drive-off and prefab load below run only once, here.
		transform.Find ("trainanimation/quit").GetComponent<Button> ().onClick.AddListener (delegate {
			transform.Find("head/train").GetComponent<Image>().DOPause();
			transform.Find("trainanimation").gameObject.SetActive(false);
			transform.Find("goods").GetComponent<RectTransform>().DOAnchorPosX(1145,4).SetEase(Ease.OutBounce);
			transform.Find("head").GetComponent<RectTransform>().DOAnchorPosX(1700,4).SetEase(Ease.OutBounce).OnComplete(()=>{
				// Loads the drive game named by currentDriveGame and stretches it over the Canvas:
				// zero offsets fill the parent's anchors, and scale 1 and zero anchored position
				// reset what SetParent kept from world space.
				GameObject ins =  Resources.Load(drivegamePrefabpath+currentDriveGame)as GameObject;
				ins = Instantiate(ins);
				ins.name = currentDriveGame;
				ins.transform.SetParent(GameObject.Find("Canvas").transform);
				ins.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				ins.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				ins.transform.localScale = new Vector3(1,1,1);
				ins.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			});
		});
	}

	/// <summary>
	/// Hides the lock panel and shows a lock badge on car1 to car3 only where LevelManager reports
	/// the train still locked; car4 to car6 have no badge.
	/// </summary>
	public void ShowLock()
	{
		transform.Find ("lock").gameObject.SetActive (false);

		transform.Find ("choosetrain/content/car1/lock").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("car1"));
		transform.Find ("choosetrain/content/car2/lock").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("car2"));
		transform.Find ("choosetrain/content/car3/lock").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("car3"));
	}

	/// <summary>
	/// Fills the lock panel's localized text; the price label keeps its prefab text when no IAP
	/// price is available.
	/// </summary>
	void RefreshText()
	{
		jsonData = LanguageManager.instance.GetUILanguage ();
		if (IapManager.instance.GetIAPPrice("IAPID_ALLTRAIN")!= string.Empty) {
			transform.Find ("lock/btn_buy/txt_price").GetComponent<Text> ().text = IapManager.instance.GetIAPPrice("IAPID_ALLTRAIN");
		}
		transform.Find ("lock/btn_preview/txt_preview").GetComponent<Text> ().text = jsonData ["Free Preview"].ToString();
		// For Arabic the preview label is turned 180° around Y, otherwise reset to no rotation.
		if (LanguageManager.instance.GetisArabic ()) {
			transform.Find ("lock/btn_preview/txt_preview").GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0, 180, 0);
		} else {
			transform.Find ("lock/btn_preview/txt_preview").GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0, 0, 0);
		}
		transform.Find ("lock/btn_preview/txt_preview").GetComponent<Text> ().font = LanguageManager.instance.GetFont ();
	}

	/// <summary>
	/// Per-frame input while the game runs: holding the button picks or drags an item, and
	/// releasing it checks the drop.
	/// </summary>
	void Update ()
	{
		if (!GameisEnd) {

			if (Input.GetMouseButton (0)) {
				// Any press cancels the hint tween and hides the tip.
				transform.Find ("tip").GetComponent<RectTransform>().DOKill();
				transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,0);
				// An active target image means a drag is in progress, so it follows the pointer.
				if (transform.Find ("target").gameObject.activeSelf == true) {

					transform.Find ("target").transform.position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					finaltarget = transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition;
					// ScreenToWorldPoint carries the camera's depth into z, so the anchored z is
					// reset to 0 to keep the image on the canvas plane.
					transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (finaltarget.x, finaltarget.y, 0);
				} else if (!transform.Find ("lock").gameObject.activeSelf) {
					
					// A zero direction makes the raycast a point test of whatever collider lies
					// under the pointer; it runs only while the lock panel is closed.
					RaycastHit2D hit2d = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);

					if (hit2d.collider != null && hit2d.collider.gameObject.tag == "transportgame") {
						// The drag image starts at the picked object's position so it doesn't jump
						// to the pointer.
						transform.Find ("target").transform.position = hit2d.collider.transform.position;
						// Picking the trailer's good hides the original and copies its sprite and
						// size, and it redirects the drop to the goods slot with currentTarget
						// "goods".
						if (hit2d.collider.gameObject.name == "good") {
							AudioManager.instance.PlayButtonSound ();
							transform.Find ("trailer/good").gameObject.SetActive (false);
							transform.Find ("target").GetComponent<Image> ().sprite = transform.Find ("trailer/good").GetComponent<Image> ().sprite;
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = transform.Find ("trailer/good").GetComponent<RectTransform> ().sizeDelta;
							transform.Find ("target").gameObject.SetActive (true);
							targetPos = transform.Find ("goods").GetComponent<RectTransform> ().anchoredPosition;
							currentTarget = "goods";
						} else if (hit2d.collider.gameObject.name == "car1") {
							AudioManager.instance.PlayButtonSound ();
							AudioManager.instance.PlayVoice ("ice");
							// car1 to car3 are gated: a locked one records which train and which
							// shop type were asked for and opens the lock panel instead of
							// starting a drag.
							if (LevelManager.instance.isTrainunLock ("car1")) {
								ingredientTex = Resources.Load (trainTexPath + "car1") as Texture2D;
								transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
								transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
								transform.Find ("target").gameObject.SetActive (true);
								// All three gated cars lead to the same drive game.
								currentDriveGame = "icetrain";
							} else {
                                LevelManager.instance.SetCurrentunlockTrain("car1");
                                GameData.instance.SetShopType(GameData.shopType.alltrain);
                                transform.Find ("lock").gameObject.SetActive (true);
							}
						} else if (hit2d.collider.gameObject.name == "car2") {
							AudioManager.instance.PlayButtonSound ();
							AudioManager.instance.PlayVoice ("ice");
							if (LevelManager.instance.isTrainunLock ("car2")) {
								ingredientTex = Resources.Load (trainTexPath + "car2") as Texture2D;
								transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
								transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
								transform.Find ("target").gameObject.SetActive (true);
								currentDriveGame = "icetrain";
							} else {
                                LevelManager.instance.SetCurrentunlockTrain("car2");
                                GameData.instance.SetShopType(GameData.shopType.alltrain);
                                transform.Find ("lock").gameObject.SetActive (true);
							}
						} else if (hit2d.collider.gameObject.name == "car3") {
							AudioManager.instance.PlayButtonSound ();
							AudioManager.instance.PlayVoice ("ice");
							if (LevelManager.instance.isTrainunLock ("car3")) {
								ingredientTex = Resources.Load (trainTexPath + "car3") as Texture2D;
								transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
								transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
								transform.Find ("target").gameObject.SetActive (true);
								currentDriveGame = "icetrain";
							} else {
                                LevelManager.instance.SetCurrentunlockTrain("car3");
                                GameData.instance.SetShopType(GameData.shopType.alltrain);
                                transform.Find ("lock").gameObject.SetActive (true);
							}
						} else if (hit2d.collider.gameObject.name == "car4") {
							AudioManager.instance.PlayButtonSound ();
							AudioManager.instance.PlayVoice ("steamtrain");
							ingredientTex = Resources.Load (trainTexPath + "car4") as Texture2D;
							transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
							transform.Find ("target").gameObject.SetActive (true);
							currentDriveGame = "steamtrain";
						} else if (hit2d.collider.gameObject.name == "car5") {
							AudioManager.instance.PlayButtonSound ();
							AudioManager.instance.PlayVoice ("steamtrain");
							ingredientTex = Resources.Load (trainTexPath + "car5") as Texture2D;
							transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
							transform.Find ("target").gameObject.SetActive (true);
							currentDriveGame = "steamtrain";
						} else if (hit2d.collider.gameObject.name == "car6") {
							AudioManager.instance.PlayButtonSound ();
							AudioManager.instance.PlayVoice ("steamtrain");
							ingredientTex = Resources.Load (trainTexPath + "car6") as Texture2D;
							transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
							transform.Find ("target").gameObject.SetActive (true);
							currentDriveGame = "steamtrain";
						} else if (hit2d.collider.gameObject.name == "box1") {
							AudioManager.instance.PlayButtonSound ();
							ingredientTex = (Resources.Load (boxTexPath+"lion_box1")) as Texture2D;
							transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
							ingredientTex = (Resources.Load (boxTexPath+"lion_door1")) as Texture2D;
							transform.Find ("goods/goodbox/door").GetComponent<Image>().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").gameObject.SetActive (true);
						} else if (hit2d.collider.gameObject.name == "box2") {
							AudioManager.instance.PlayButtonSound ();
							ingredientTex = (Resources.Load (boxTexPath+"lion_box2")) as Texture2D;
							transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
							ingredientTex = (Resources.Load (boxTexPath+"lion_door2")) as Texture2D;
							transform.Find ("goods/goodbox/door").GetComponent<Image>().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").gameObject.SetActive (true);
						} else if (hit2d.collider.gameObject.name == "box3") {
							AudioManager.instance.PlayButtonSound ();
							ingredientTex = (Resources.Load (boxTexPath+"lion_box3")) as Texture2D;
							transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
							ingredientTex = (Resources.Load (boxTexPath+"lion_door3")) as Texture2D;
							transform.Find ("goods/goodbox/door").GetComponent<Image>().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("target").gameObject.SetActive (true);
						}
					}
				}
			}

			if (Input.GetMouseButtonUp (0)) {
				// The image is hidden but keeps its last anchored position, which the distance
				// check reads.
				transform.Find ("target").gameObject.SetActive (false);
				if (Vector2.Distance (transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition, targetPos) < distanceThreshold) {
					if (currentTarget == "train") {
						
						// Train placed: counts the step, closes the panel to y=-90, and copies the
						// dragged sprite into head/train, fading it in over 1 s before fading out
						// the head frame.
						SucceedStepNum++;
						currentTarget = string.Empty;
						AudioManager.instance.PlaySound ("correct_prompt");
						StartCoroutine (showStar ());
						transform.Find ("head/btn_plus").gameObject.SetActive(false);
						transform.Find("choosetrain").GetComponent<RectTransform>().DOAnchorPosY(-90,0.5f);
						transform.Find("head/train").GetComponent<Image>().sprite = transform.Find("target").GetComponent<Image>().sprite;
						transform.Find ("head/train").GetComponent<Image> ().DOFade (1, 1).OnComplete (() => {
							transform.Find("head").GetComponent<Image> ().DOFade (0, 0.5f);
							// On the second step the trailer slides to x=-400 over 2 s, and only
							// then is the good's collider enabled, so the good can't be picked
							// earlier.
							if(SucceedStepNum == 2){
								transform.Find("trailer").GetComponent<RectTransform> ().DOAnchorPosX (-400, 2).OnComplete(()=>{
									transform.Find ("trailer/good").GetComponent<BoxCollider2D>().enabled = true;
									transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
									transform.Find ("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("trailer").GetComponent<RectTransform> ().anchoredPosition;
									transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find ("goods").GetComponent<RectTransform>().anchoredPosition,1).SetLoops(-1);
								});
							}else{
								// First step done: re-enables the other plus button and bobs the
								// tip beside the goods slot; subtracting (-80,40) puts it 80 right
								// and 40 below, e.g. a slot at (300,100) puts the tip at (380,60).
								transform.Find ("goods/btn_plus").GetComponent<Button> ().enabled = true;								
								transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
								transform.Find ("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find ("goods").GetComponent<RectTransform> ().anchoredPosition-new Vector2(-80,40);
								transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find ("tip").GetComponent<RectTransform> ().anchoredPosition.y+20,1).SetLoops(-1);
							}
						});
					} else if (currentTarget == "box") {
						
						// Box placed: mirrors the train branch, also fading in the door chosen at
						// pick time, and on a first step it hints at the head slot instead.
						SucceedStepNum++;
						currentTarget = string.Empty;
						AudioManager.instance.PlaySound ("correct_prompt");
						StartCoroutine (showStar ());
						transform.Find ("goods/btn_plus").gameObject.SetActive(false);
						transform.Find("choosebox").GetComponent<RectTransform>().DOAnchorPosY(-90,0.5f);
						transform.Find("goods/goodbox").GetComponent<Image>().sprite = transform.Find("target").GetComponent<Image>().sprite;
						transform.Find("goods/goodbox/door").GetComponent<Image>().DOFade(1,1);
						transform.Find ("goods/goodbox").GetComponent<Image> ().DOFade (1, 1).OnComplete (() => {
							transform.Find("goods").GetComponent<Image> ().DOFade (0, 0.5f);
							if(SucceedStepNum == 2){
								transform.Find("trailer").GetComponent<RectTransform> ().DOAnchorPosX (-400, 2).OnComplete(()=>{
									transform.Find ("trailer/good").GetComponent<BoxCollider2D>().enabled = true;
									transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
									transform.Find ("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("trailer").GetComponent<RectTransform> ().anchoredPosition;
									transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find ("goods").GetComponent<RectTransform>().anchoredPosition,1).SetLoops(-1);
								});
							}else{
								transform.Find ("head/btn_plus").GetComponent<Button> ().enabled = true;
								transform.Find ("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
								transform.Find ("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find ("head").GetComponent<RectTransform> ().anchoredPosition-new Vector2(-80,40);
								transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find ("tip").GetComponent<RectTransform> ().anchoredPosition.y+20,1).SetLoops(-1);
							}
						});
					} else if (currentTarget == "goods") {
						// Good delivered: input stops, the door slides to x=11 over 1 s, then the
						// engine sound and animation matching currentDriveGame play.
						GameisEnd = true;
						StartCoroutine (showStar ());
						AudioManager.instance.PlaySound ("correct_prompt");
						transform.Find ("goods/goodbox/door").GetComponent<RectTransform>().DOAnchorPosX(11,1).OnComplete (() => {
							if(currentDriveGame == "icetrain"){
								AudioManager.instance.PlaySound("Internal_combustion_engine_sound");
								transform.Find ("trainanimation").gameObject.SetActive (true);
								transform.Find ("trainanimation/ICE").gameObject.SetActive (true);
							}else if(currentDriveGame == "steamtrain"){
								AudioManager.instance.PlaySound("steam_engine_sound");
								transform.Find ("trainanimation").gameObject.SetActive (true);
								transform.Find ("trainanimation/steam").gameObject.SetActive (true);
							}
							// head/train is already at full alpha after the train step, so this 3
							// s fade acts as a timed wait before the animation closes.
							transform.Find ("head/train").GetComponent<Image> ().DOFade (1, 3).OnComplete (() => {
								transform.Find("trainanimation").gameObject.SetActive(false);
								// Goods and head bounce off to x=1145 and x=1700 over 4 s; the
								// drive game loads when the head's move completes.
								transform.Find("goods").GetComponent<RectTransform>().DOAnchorPosX(1145,4).SetEase(Ease.OutBounce);
								transform.Find("head").GetComponent<RectTransform>().DOAnchorPosX(1700,4).SetEase(Ease.OutBounce).OnComplete(()=>{
									GameObject ins =  Resources.Load(drivegamePrefabpath+currentDriveGame)as GameObject;
									ins = Instantiate(ins);
									ins.name = currentDriveGame;
									ins.transform.SetParent(GameObject.Find("Canvas").transform);
									ins.GetComponent<RectTransform>().offsetMax = Vector2.zero;
									ins.GetComponent<RectTransform>().offsetMin = Vector2.zero;
									ins.transform.localScale = new Vector3(1,1,1);
									ins.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
								});
							});
						});
					}
				} else {
					// A missed drop of the good puts it back on the trailer; missed train or box
					// drops keep currentTarget, so the player can try again.
					if (currentTarget == "goods") {
						transform.Find ("trailer/good").gameObject.SetActive (true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Flashes the star at the drag image's last position for one second.
	/// </summary>
	IEnumerator showStar ()
	{
		transform.Find ("star").transform.position = transform.Find ("target").position;
		transform.Find ("star").gameObject.SetActive (true);
		yield return new WaitForSeconds (1);
		transform.Find ("star").gameObject.SetActive (false);
	}
}
