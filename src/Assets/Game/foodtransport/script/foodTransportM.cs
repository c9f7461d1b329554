/*
 * Runs a drag-and-drop assembly scene: the player opens a picker with a plus button, drags a train
 * onto the head slot and a food box onto the goods slot, and then drags the trailer's cargo onto
 * the goods slot. When the cargo lands, a train animation plays and a drive-game prefab is created
 * under the Canvas. Awake wires the plus buttons, which set currentTarget and targetPos. Update
 * reads both on release to decide whether a drop counts. SucceedStepNum counts finished train and
 * box drops, and at 2 it brings in the trailer. currentDriveGame is set when a train is picked,
 * and it names the prefab loaded at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class foodTransportM : MonoBehaviour
{
	/// <summary>
	/// Set once the cargo drop succeeds, so Update stops handling all pointer input for the rest of
	/// the scene.
	/// </summary>
	bool GameisEnd;

	/// <summary>
	/// Resources folders; Update appends "car1"…"car6" or "food_box1"…"food_box3" to these to load
	/// the dragged texture.
	/// </summary>
	string trainTexPath = "TransportGame/alltrain/";
	string boxTexPath = "TransportGame/2_food/";

	/// <summary>
	/// Anchored position a drop must land near. It is set by the plus buttons to the head or goods
	/// slot, and by picking the trailer cargo to the goods slot.
	/// </summary>
	Vector2 targetPos = Vector2.zero;

	//targetにタッチした時のポジション
	Vector2 finaltarget = Vector2.zero;

	/// <summary>
	/// A drop counts only if its distance is strictly below this value. With the default 50, a
	/// target at (100,0) against a targetPos of (130,40) is exactly 50 away and misses.
	/// </summary>
	public int distanceThreshold = 50;
	/// <summary>
	/// Texture most recently loaded for the dragged image; Sprite.Create uses its full pixel size
	/// as the rect.
	/// </summary>
	Texture2D ingredientTex;

	/// <summary>
	/// Pending drop kind: "train", "box", "goods" or "". Train and box clear it on success so a
	/// later release cannot count the same step twice.
	/// </summary>
	string currentTarget = "";


	/// <summary>
	/// Goes from 0 to 2 as the train and box drops succeed, in either order; the callbacks compare
	/// it with 2 to choose between showing the trailer and pointing at the other slot.
	/// </summary>
	int SucceedStepNum = 0;


	string drivegamePrefabpath = "DriveGame/GamePrefab/";
	/// <summary>
	/// Either "icetrain" or "steamtrain" once a train is picked. It is appended to
	/// drivegamePrefabpath and also selects the trainanimation child.
	/// </summary>
	string currentDriveGame = "";

	/// <summary>
	/// UI text table cached by RefreshText; the preview label is read from its "Free Preview" key.
	/// </summary>
	JsonData jsonData;


	void Awake()
	{
		// The hint only appears when both TipsManager flags are true; it then bobs 20 units up
		// over 1 second and restarts without end.
		if (TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel2Transportgame())
		{
			transform.Find("tip").gameObject.SetActive(true);
			transform.Find("tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("tip").GetComponent<RectTransform>().anchoredPosition.y + 20f, 1f).SetLoops(-1, LoopType.Restart);
		}



		// Train plus button: stops and hides the hint, then slides the train picker up. When the
		// slide finishes, the hint loops from (0,-320) toward the head slot.
		transform.Find("head/btn_plus").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlayButtonSound();

			// DOKill stops the bobbing loop first so it cannot keep moving the hint while it is
			// transparent.
			transform.Find("tip").GetComponent<RectTransform>().DOKill();
			transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 0);

			transform.Find("choosetrain").GetComponent<RectTransform>().DOAnchorPosY(90f, 0.5f).OnComplete(() => {
				transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
				transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -320f);
				transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find("head").GetComponent<RectTransform>().anchoredPosition, 1f).SetLoops(-1, LoopType.Restart);
			});
			// Only the Button component is disabled, so the other plus stays visible but ignores
			// clicks. It is re-enabled after this drop succeeds, provided both steps are not yet
			// done.
			transform.Find("goods/btn_plus").GetComponent<Button>().enabled = false;
			currentTarget = "train";
			// Dropping the dragged train within distanceThreshold of the head slot completes this
			// step on release.
			targetPos = transform.Find("head").GetComponent<RectTransform>().anchoredPosition;
		});

		// Mirror of the train button for the food box: it opens the box picker, aims the hint at
		// the goods slot and locks the train plus.
		transform.Find("goods/btn_plus").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlayButtonSound();

			transform.Find("tip").GetComponent<RectTransform>().DOKill();
			transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 0);

			transform.Find("choosebox").GetComponent<RectTransform>().DOAnchorPosY(90f, 0.5f).OnComplete(() => {
				transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
				transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -320f);
				transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find("goods").GetComponent<RectTransform>().anchoredPosition, 1f).SetLoops(-1, LoopType.Restart);
			});
			transform.Find("head/btn_plus").GetComponent<Button>().enabled = false;
			currentTarget = "box";
			targetPos = transform.Find("goods").GetComponent<RectTransform>().anchoredPosition;
		});

		// Returning shows an interstitial ad through ADManager before loading the Main scene.
		transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			UnityEngine.SceneManagement.SceneManager.LoadScene("Main");

		});
	}

	void Start()
	{
		// ShowLock runs after RefreshText and also hides the lock panel, so the scene starts with
		// it closed.
		RefreshText();
		ShowLock();



		transform.Find("lock/btn_buy").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlayButtonSound();
			IapManager.instance.BuyAllTrain();
		});

		// Preview only plays an interstitial; the lock panel stays open until quit is pressed.
		transform.Find("lock/btn_preview").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlayButtonSound();

			AdmobManager.instance.PlayInterstitial();

		});

		// Quit calls ShowLock, which closes the panel and re-checks each car's lock icon, so an
		// unlock made while the panel was open shows up.
		transform.Find("lock/btn_quit").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlayButtonSound();
			ShowLock();
		});

		// Skip button: it runs the same drive-off and prefab load as the end of Update's goods
		// branch. Pausing the 3-second train fade first keeps that fade's OnComplete from starting
		// the same sequence while it stays paused.
		transform.Find("trainanimation/quit").GetComponent<Button>().onClick.AddListener(() => {
			transform.Find("head/train").GetComponent<Image>().DOPause();
			transform.Find("trainanimation").gameObject.SetActive(false);
			transform.Find("goods").GetComponent<RectTransform>().DOAnchorPosX(1145f, 4f).SetEase(Ease.InSine);
			transform.Find("head").GetComponent<RectTransform>().DOAnchorPosX(1700f, 4f).SetEase(Ease.InSine).OnComplete(() => {
				// Loads the prefab named by currentDriveGame and parents it to the Canvas. Zero
				// offsets place its edges on its anchors, and scale and position are reset after
				// reparenting.
				GameObject drivegame = Resources.Load(drivegamePrefabpath + currentDriveGame) as GameObject;
				drivegame = Instantiate(drivegame);

				drivegame.name = currentDriveGame;
				drivegame.transform.SetParent(GameObject.Find("Canvas").transform);
				drivegame.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				drivegame.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				drivegame.transform.localScale = new Vector3(1, 1, 1);
				drivegame.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			});
		});
	}

	/// <summary>
	/// Closes the lock panel and shows a lock icon over each of car1 to car3 that LevelManager
	/// reports as locked; car4 to car6 have no icon here.
	/// </summary>
	public void ShowLock()
	{
		transform.Find("lock").gameObject.SetActive(false);
		transform.Find("choosetrain/content/car1/lock").gameObject.SetActive(!LevelManager.instance.isTrainunLock("car1"));
		transform.Find("choosetrain/content/car2/lock").gameObject.SetActive(!LevelManager.instance.isTrainunLock("car2"));
		transform.Find("choosetrain/content/car3/lock").gameObject.SetActive(!LevelManager.instance.isTrainunLock("car3"));
	}


	void RefreshText()
	{
		jsonData = LanguageManager.instance.GetUILanguage();

		// The price text is replaced only when IapManager returns a non-empty price; otherwise the
		// prefab's own text stays.
		if (IapManager.instance.GetIAPPrice("IAPID_ALLTRAIN") != "")
			transform.Find("lock/btn_buy/txt_price").GetComponent<Text>().text = IapManager.instance.GetIAPPrice("IAPID_ALLTRAIN");

		transform.Find("lock/btn_preview/txt_preview").GetComponent<Text>().text = jsonData["Free Preview"].ToString();

		// Arabic turns the preview label 180° around Y, and other languages reset it to zero so
		// switching back undoes the turn.
		if (LanguageManager.instance.GetisArabic())
		{
			transform.Find("lock/btn_preview/txt_preview").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
		}
		else
		{
			transform.Find("lock/btn_preview/txt_preview").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
		}
		transform.Find("lock/btn_preview/txt_preview").GetComponent<Text>().font = LanguageManager.instance.GetFont();
	}


	void Update()
	{
		if (!GameisEnd)
		{
			// True on every frame the button is held, including the press frame. The branches
			// below therefore either keep dragging or try a new pick.
			if (Input.GetMouseButton(0))
			{

				// Any press cancels the hint animation and hides it; success callbacks later bring
				// it back.
				transform.Find("tip").GetComponent<RectTransform>().DOKill();
				transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 0);


				// While the target is active, it follows the pointer. The anchored position is
				// rewritten with z = 0 to drop the depth that ScreenToWorldPoint carries from the
				// camera.
				if (transform.Find("target").gameObject.activeSelf)
				{
					//--- マウスドラッグでオブジェクトを動かす処理 ---//
					transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					finaltarget = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
					transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(finaltarget.x, finaltarget.y, 0);

				}
				else if (!transform.Find("lock").gameObject.activeSelf) {
					RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
					if (hit.collider != null)
					{
						if (hit.collider.gameObject.tag == "transportgame")
						{
							// The target jumps to the picked item first so the drag starts from it
							// rather than from its last drop spot.
							transform.Find("target").transform.position = hit.collider.transform.position;
							// Picking the cargo hides it on the trailer, copies its sprite and
							// size into the target, and makes the goods slot the pending drop. A
							// miss on release shows it again.
							if (hit.collider.gameObject.name == "good")
							{
								AudioManager.instance.PlayButtonSound();
								transform.Find("trailer/good").gameObject.SetActive(false);
								transform.Find("target").GetComponent<Image>().sprite = transform.Find("trailer/good").GetComponent<Image>().sprite;
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = transform.Find("trailer/good").GetComponent<RectTransform>().sizeDelta;
								transform.Find("target").gameObject.SetActive(true);
								targetPos = transform.Find("goods").GetComponent<RectTransform>().anchoredPosition;
								currentTarget = "goods";
							}
							else if (hit.collider.gameObject.name == "car1")
							{
								AudioManager.instance.PlayButtonSound();

								AudioManager.instance.PlayVoice("ice");
								// A locked car records which train to unlock, switches the shop
								// type and opens the lock panel. The target stays inactive, so the
								// following release counts nothing.
								if (LevelManager.instance.isTrainunLock("car1"))
								{

									ingredientTex = Resources.Load(trainTexPath + "car1") as Texture2D;
									// The sprite spans the whole texture with a centred pivot, and
									// sizeDelta matches the texture's pixel size, so the image
									// appears at native size.
									transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
									transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
									transform.Find("target").gameObject.SetActive(true);
									currentDriveGame = "icetrain";

								}
								else {
									LevelManager.instance.SetCurrentunlockTrain("car1");
									GameData.instance.SetShopType(GameData.shopType.alltrain);
									transform.Find("lock").gameObject.SetActive(true);
								}
							}
							else if (hit.collider.gameObject.name == "car2")
							{
								AudioManager.instance.PlayButtonSound();

								AudioManager.instance.PlayVoice("ice");
								if (LevelManager.instance.isTrainunLock("car2"))
								{


									ingredientTex = Resources.Load(trainTexPath + "car2") as Texture2D;
									transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
									transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
									transform.Find("target").gameObject.SetActive(true);
									currentDriveGame = "icetrain";
								}
								else {
									LevelManager.instance.SetCurrentunlockTrain("car2");
									GameData.instance.SetShopType(GameData.shopType.alltrain);
									transform.Find("lock").gameObject.SetActive(true);
								}
							}
							else if (hit.collider.gameObject.name == "car3")
							{
								AudioManager.instance.PlayButtonSound();

								AudioManager.instance.PlayVoice("ice");
								if (LevelManager.instance.isTrainunLock("car3"))
								{

									ingredientTex = Resources.Load(trainTexPath + "car3") as Texture2D;
									transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
									transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
									transform.Find("target").gameObject.SetActive(true);
									currentDriveGame = "icetrain";

								}
								else {
									LevelManager.instance.SetCurrentunlockTrain("car3");
									GameData.instance.SetShopType(GameData.shopType.alltrain);
									transform.Find("lock").gameObject.SetActive(true);
								}
							}
							else if (hit.collider.gameObject.name == "car4")
							{
								AudioManager.instance.PlayButtonSound();
								AudioManager.instance.PlayVoice("steamtrain");
								ingredientTex = Resources.Load(trainTexPath + "car4") as Texture2D;
								transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
								transform.Find("target").gameObject.SetActive(true);
								currentDriveGame = "steamtrain";
							}
							else if (hit.collider.gameObject.name == "car5")
							{
								AudioManager.instance.PlayButtonSound();
								AudioManager.instance.PlayVoice("steamtrain");
								ingredientTex = Resources.Load(trainTexPath + "car5") as Texture2D;
								transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
								transform.Find("target").gameObject.SetActive(true);
								currentDriveGame = "steamtrain";
							}
							else if (hit.collider.gameObject.name == "car6")
							{
								AudioManager.instance.PlayButtonSound();
								AudioManager.instance.PlayVoice("steamtrain");
								ingredientTex = Resources.Load(trainTexPath + "car6") as Texture2D;
								transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
								transform.Find("target").gameObject.SetActive(true);
								currentDriveGame = "steamtrain";
							}

							else if (hit.collider.gameObject.name == "box1")
							{
								AudioManager.instance.PlayButtonSound();
								ingredientTex = Resources.Load(boxTexPath + "food_box1") as Texture2D;
								transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
								transform.Find("target").gameObject.SetActive(true);
							}
							else if (hit.collider.gameObject.name == "box2")
							{
								AudioManager.instance.PlayButtonSound();
								ingredientTex = Resources.Load(boxTexPath + "food_box2") as Texture2D;
								transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
								transform.Find("target").gameObject.SetActive(true);
							}
							else if (hit.collider.gameObject.name == "box3")
							{
								AudioManager.instance.PlayButtonSound();
								ingredientTex = Resources.Load(boxTexPath + "food_box3") as Texture2D;
								transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(ingredientTex, new Rect(0f, 0f, ingredientTex.width, ingredientTex.height), new Vector2(0.5f, 0.5f));
								transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width, ingredientTex.height);
								transform.Find("target").gameObject.SetActive(true);
							}
						}
					}
				}
			}
			//--- マウスドラッグを離すと、オブジェクトの表示を消す処理 ---//
			if (Input.GetMouseButtonUp(0))
			{
				// The target is hidden first, but its anchored position from the last drag frame
				// is still what gets measured.
				transform.Find("target").gameObject.SetActive(false);
				if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
				{
					// Example: train first makes SucceedStepNum 1, so the callback enables the box
					// plus and points the hint at goods. The box drop then makes it 2, and the
					// trailer slides to x = -400 over 2 s. After that the cargo's collider is
					// enabled and the hint loops from the trailer to goods.
					if (currentTarget == "train")
					{
						SucceedStepNum++;
						currentTarget = "";
						AudioManager.instance.PlaySound("correct_prompt");
						StartCoroutine(showStar());
						transform.Find("head/btn_plus").gameObject.SetActive(false);
						transform.Find("choosetrain").GetComponent<RectTransform>().DOAnchorPosY(-90f, 0.5f);
						// The dropped sprite is copied into the head slot, which fades in over 1
						// s; the slot's own frame fades out afterwards.
						transform.Find("head/train").GetComponent<Image>().sprite = transform.Find("target").GetComponent<Image>().sprite;
						transform.Find("head/train").GetComponent<Image>().DOFade(1f, 1f).OnComplete(() => {
							transform.Find("head").GetComponent<Image>().DOFade(0f, 0.5f);
							if (SucceedStepNum == 2)
							{

								transform.Find("trailer").GetComponent<RectTransform>().DOAnchorPosX(-400f, 2f).OnComplete(() => {

									transform.Find("trailer/good").GetComponent<BoxCollider2D>().enabled = true;

									transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
									transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("trailer").GetComponent<RectTransform>().anchoredPosition;
									transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find("goods").GetComponent<RectTransform>().anchoredPosition, 1f).SetLoops(-1, LoopType.Restart);

								});
							}
							else {
								transform.Find("goods/btn_plus").GetComponent<Button>().enabled = true;
								transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
								// Subtracting (-80,40) places the hint 80 right of and 40 below
								// the slot; goods at (200,100) gives (280,60).
								transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("goods").GetComponent<RectTransform>().anchoredPosition - new Vector2(-80f, 40f);
								transform.Find("tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("tip").GetComponent<RectTransform>().anchoredPosition.y + 20f, 1f).SetLoops(-1, LoopType.Restart);
							}

						});


					}
					else if (currentTarget == "box")
					{
						SucceedStepNum++;
						currentTarget = "";
						AudioManager.instance.PlaySound("correct_prompt");
						StartCoroutine(showStar());
						transform.Find("goods/btn_plus").gameObject.SetActive(false);
						transform.Find("choosebox").GetComponent<RectTransform>().DOAnchorPosY(-90f, 0.5f);
						transform.Find("goods/goodbox").GetComponent<Image>().sprite = transform.Find("target").GetComponent<Image>().sprite;
						transform.Find("goods/goodbox").GetComponent<Image>().DOFade(1f, 1f).OnComplete(() => {
							transform.Find("goods").GetComponent<Image>().DOFade(0f, 0.5f);
							if (SucceedStepNum == 2)
							{

								transform.Find("trailer").GetComponent<RectTransform>().DOAnchorPosX(-400f, 2f).OnComplete(() => {

									transform.Find("trailer/good").GetComponent<BoxCollider2D>().enabled = true;

									transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
									transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("trailer").GetComponent<RectTransform>().anchoredPosition;
									transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(transform.Find("goods").GetComponent<RectTransform>().anchoredPosition, 1f).SetLoops(-1, LoopType.Restart);

								});
							}
							else {
								transform.Find("head/btn_plus").GetComponent<Button>().enabled = true;
								transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
								transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = transform.Find("head").GetComponent<RectTransform>().anchoredPosition - new Vector2(-80f, 40f);
								transform.Find("tip").GetComponent<RectTransform>().DOAnchorPosY(transform.Find("tip").GetComponent<RectTransform>().anchoredPosition.y + 20f, 1f).SetLoops(-1, LoopType.Restart);
							}
						});


					}
					else if (currentTarget == "goods")
					{
						// GameisEnd is set at once so no further input is handled during the end
						// sequence.
						GameisEnd = true;
						StartCoroutine(showStar());
						AudioManager.instance.PlaySound("correct_prompt");

						// The background fades in over 1 s, and then the trainanimation child for
						// currentDriveGame is shown with its engine sound. If no train was picked,
						// neither child is shown.
						transform.Find("bg").GetComponent<Image>().DOFade(1f, 1f).OnComplete(() => {
							if (currentDriveGame == "icetrain")
							{
								AudioManager.instance.PlaySound("Internal_combustion_engine_sound");
								transform.Find("trainanimation").gameObject.SetActive(true);
								transform.Find("trainanimation/ICE").gameObject.SetActive(true);
							}
							else if (currentDriveGame == "steamtrain")
							{
								AudioManager.instance.PlaySound("steam_engine_sound");

								transform.Find("trainanimation").gameObject.SetActive(true);
								transform.Find("trainanimation/steam").gameObject.SetActive(true);
							}

							// This 3-second fade on head/train serves as the wait before the
							// drive-off. The goods and head then slide right with InSine over 4 s,
							// and the prefab is created when the head's slide finishes.
							transform.Find("head/train").GetComponent<Image>().DOFade(1f, 3f).OnComplete(() => {
								transform.Find("trainanimation").gameObject.SetActive(false);
								transform.Find("goods").GetComponent<RectTransform>().DOAnchorPosX(1145f, 4f).SetEase(Ease.InSine);
								transform.Find("head").GetComponent<RectTransform>().DOAnchorPosX(1700f, 4f).SetEase(Ease.InSine).OnComplete(() => {
									GameObject drivegame = Resources.Load(drivegamePrefabpath + currentDriveGame) as GameObject;
									drivegame = Instantiate(drivegame);

									drivegame.name = currentDriveGame;
									drivegame.transform.SetParent(GameObject.Find("Canvas").transform);
									drivegame.GetComponent<RectTransform>().offsetMax = Vector2.zero;
									drivegame.GetComponent<RectTransform>().offsetMin = Vector2.zero;
									drivegame.transform.localScale = new Vector3(1, 1, 1);
									drivegame.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
								});
							});
						});






					}

				}
				else {
					// Only a missed cargo drop needs restoring, because its trailer copy was
					// hidden at pick time; missed train or box drops keep currentTarget so the
					// player can retry.
					if (currentTarget == "goods")
					{
						transform.Find("trailer/good").gameObject.SetActive(true);
					}
				}
			}
		}
	}
	/// <summary>
	/// Places the star at the target's world position, shows it for one second and hides it; it is
	/// started on each successful drop.
	/// </summary>
	IEnumerator showStar()
	{
		transform.Find("star").transform.position = transform.Find("target").position;
		transform.Find("star").gameObject.SetActive(true);
		yield return new WaitForSeconds(1);
		transform.Find("star").gameObject.SetActive(false);
	}
}
