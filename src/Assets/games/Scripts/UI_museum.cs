/*
 * Runs the museum screen. Each train button stores its train in currentTrain, then opens the
 * "games" panel or, if LevelManager reports that train locked, shows the "lock" panel and records
 * the shop type and the train to unlock. The buttons on the games panel load a Resources prefab
 * chosen by currentTrain and stretch it over the scene's "Canvas". The lock panel's buy button
 * opens a parental gate, and its handlers unsubscribe from and destroy the gate. The scenery
 * buttons run DOTween animations and stay disabled until their tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;

public class UI_museum : MonoBehaviour {
	/// <summary>
	/// Last game prefab instance created by the drive or puzzle button; each new load overwrites it
	/// and nothing here destroys the earlier one.
	/// </summary>
	private GameObject driveG;
	private JsonData jsonData;
	/// <summary>
	/// Gate opened by the lock panel's buy button; OnParentAgree and OnParentNotAgree read it to
	/// unsubscribe and destroy it.
	/// </summary>
	protected ParentalGate parentalGate;
	/// <summary>
	/// Key shared by all the click handlers: train buttons write it, and the drive and puzzle
	/// buttons switch on it. Empty until a train button is pressed, so those buttons do nothing
	/// before then.
	/// </summary>
	private string currentTrain=string.Empty;

	/// <summary>
	/// Full path of one prefab, loaded the same way whatever train is selected.
	/// </summary>
	string trackgameprefabPath = "TrackGame/GamePrefab/PuzzleGame";
	/// <summary>
	/// Folder prefix; the drive button appends the train key, e.g. "DriveGame/GamePrefab/tram".
	/// </summary>
	string drivegameprefabPath = "DriveGame/GamePrefab/";
	/// <summary>
	/// Folder prefix for the puzzle button; the asset name appended is chosen per train in that
	/// switch.
	/// </summary>
	string trainAssemblyprefabPath = "TrainAssembly/GamePrefab/";
	void Start () {
		AudioManager.instance.PlayMuseumBgMusic ();
		RefreshText ();
		ShowTrainLock ();
		// Locked-train pattern: if unlocked, open the games panel with the drive button visible;
		// otherwise show the lock panel and tell GameData and LevelManager which purchase and
		// train it is for. currentTrain is set in both branches.
		transform.Find ("bg/allbuttons/btn_monorailtrain").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			if(LevelManager.instance.isTrainunLock("monorailtrain")){
				transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
				transform.Find("games").gameObject.SetActive (true);
				AudioManager.instance.PlayGameBgMusic ();
			}else{
				transform.Find("lock").gameObject.SetActive(true);
				GameData.instance.SetShopType(GameData.shopType.alltrain);
				LevelManager.instance.SetCurrentunlockTrain("monorailtrain");
			}
			currentTrain="monorailtrain";
		});
		// Maglev, subway and high-speed rail open the games panel without a lock check, and
		// ShowTrainLock has no lock icon for them.
		transform.Find ("bg/allbuttons/btn_maglevtrain").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
			transform.Find("games").gameObject.SetActive (true);
			currentTrain="maglevtrain";
			AudioManager.instance.PlayGameBgMusic ();
		});
		transform.Find ("bg/allbuttons/btn_cablecar").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			if(LevelManager.instance.isTrainunLock("cablecar")){
				// Cable car hides the drive button; the drive switch has no cablecar case and
				// would return without loading anything.
				transform.Find("games/bg/btn_drivegame").gameObject.SetActive (false);
				transform.Find("games").gameObject.SetActive (true);
				AudioManager.instance.PlayGameBgMusic ();
			}else{
				transform.Find("lock").gameObject.SetActive(true);
				GameData.instance.SetShopType(GameData.shopType.alltrain);
				LevelManager.instance.SetCurrentunlockTrain("cablecar");
			}
			currentTrain="cablecar";
		});
		transform.Find ("bg/allbuttons/btn_tram").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			if(LevelManager.instance.isTrainunLock("tram")){
				transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
				transform.Find("games").gameObject.SetActive (true);
				AudioManager.instance.PlayGameBgMusic ();
			}else{
				transform.Find("lock").gameObject.SetActive(true);
				GameData.instance.SetShopType(GameData.shopType.alltrain);
				LevelManager.instance.SetCurrentunlockTrain("tram");
			}
			currentTrain="tram";
		});
		transform.Find ("bg/allbuttons/btn_subway").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
			transform.Find("games").gameObject.SetActive (true);
			AudioManager.instance.PlayGameBgMusic ();
			currentTrain="subway";
		});
		transform.Find ("bg/allbuttons/btn_underseatrain").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			if(LevelManager.instance.isTrainunLock("underseatrain")){
				transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
				transform.Find("games").gameObject.SetActive (true);
				AudioManager.instance.PlayGameBgMusic ();
			}else{
				transform.Find("lock").gameObject.SetActive(true);
				GameData.instance.SetShopType(GameData.shopType.alltrain);
				LevelManager.instance.SetCurrentunlockTrain("underseatrain");
			}
			currentTrain="underseatrain";
		});
		transform.Find ("bg/allbuttons/btn_bullet").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			if(LevelManager.instance.isTrainunLock("bullet")){
				transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
				transform.Find("games").gameObject.SetActive (true);
				AudioManager.instance.PlayGameBgMusic ();
			}else{
				transform.Find("lock").gameObject.SetActive(true);
				GameData.instance.SetShopType(GameData.shopType.alltrain);
				LevelManager.instance.SetCurrentunlockTrain("bullet");
			}
			currentTrain="bullet";
		});
		transform.Find ("bg/allbuttons/btn_highspeedrail").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			transform.Find("games/bg/btn_drivegame").gameObject.SetActive (true);
			transform.Find("games").gameObject.SetActive (true);
			AudioManager.instance.PlayGameBgMusic ();
			currentTrain="highspeedrail";
		});
		//handle ui lock btn
		transform.Find ("lock/btn_buy").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			// The gate is created under Canvas first, and then both handlers are subscribed so
			// that either answer closes it.
			parentalGate=UIManager.instance.ShowParentalGate(GameObject.Find("Canvas").transform);
			parentalGate.onParentAgree+=OnParentAgree;
			parentalGate.onParentNotAgree+=OnParentNotAgree;
		});
		transform.Find ("lock/btn_preview").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			AdmobManager.instance.PlayInterstitial();
		});
		transform.Find ("lock/btn_quit").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			// ShowTrainLock hides the lock panel and also refreshes every lock icon, so a purchase
			// made meanwhile shows up on close.
			ShowTrainLock ();
		});
		transform.Find ("games/bg/btn_trackgame").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("detailpage");
			// Same puzzle prefab for every train; currentTrain is not read here.
			GameObject canvas = (GameObject)Resources.Load (trackgameprefabPath);
			canvas = Instantiate (canvas);
			canvas.transform.SetParent (GameObject.Find ("Canvas").transform);
			// SetParent keeps world position and scale by default, so the zero offsets, unit scale
			// and zero anchored position are reset here to make the instance fill Canvas.
			canvas.GetComponent <RectTransform> ().offsetMax =Vector2.zero;
			canvas.GetComponent <RectTransform> ().offsetMin =Vector2.zero;
			canvas.GetComponent <RectTransform> ().localScale =new Vector3(1f,1f,1f);	
			canvas.GetComponent <RectTransform> ().anchoredPosition3D =Vector3.zero;
		});
		transform.Find ("games/bg/btn_drivegame").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("detailpage");
			GameObject canvas;
			// Maps currentTrain to a prefab and names the instance after the key. Any other key,
			// such as cablecar or the initial empty string, returns before anything is
			// instantiated.
			switch(currentTrain){
			case "monorailtrain":canvas = (GameObject)Resources.Load(drivegameprefabPath+"monorailtrain");
				driveG=Instantiate (canvas);
				driveG.name="monorailtrain";
				break;
			case "maglevtrain":canvas = (GameObject)Resources.Load (drivegameprefabPath+"maglevtrain");
				driveG=Instantiate (canvas);driveG.name="maglevtrain";
				break;
			case "tram":canvas = (GameObject)Resources.Load (drivegameprefabPath+"tram");
				driveG=Instantiate (canvas);driveG.name="tram";
				break;
			case "subway":canvas = (GameObject)Resources.Load (drivegameprefabPath+"subway");
				driveG=Instantiate (canvas);driveG.name="subway";
				break;
			case "underseatrain":canvas = (GameObject)Resources.Load (drivegameprefabPath+"underseatrain");
				driveG=Instantiate (canvas);driveG.name="underseatrain";
				break;
			case "bullet":canvas = (GameObject)Resources.Load (drivegameprefabPath+"bullet");
				driveG=Instantiate (canvas);driveG.name="bullet";
				break;				
			case "highspeedrail":canvas = (GameObject)Resources.Load (drivegameprefabPath+"highspeedrail");
				driveG=Instantiate (canvas);driveG.name="highspeedrail";
				break;
			default:return;
			}
			// Reached only after a case assigned driveG, so the layout applies to the new
			// instance.
			driveG.transform.SetParent (GameObject.Find ("Canvas").transform);
			driveG.GetComponent <RectTransform> ().offsetMax =Vector2.zero;
			driveG.GetComponent <RectTransform> ().offsetMin =Vector2.zero;
			driveG.GetComponent <RectTransform> ().localScale =new Vector3(1f,1f,1f);	
			driveG.GetComponent <RectTransform> ().anchoredPosition3D =Vector3.zero;
		});
		transform.Find ("games/bg/btn_puzzlegame").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("detailpage");
			GameObject canvas;
			// Unlike the drive switch, this includes cablecar. The highspeedrail key loads the
			// asset named "highspeedtrain" rather than its own key.
			switch(currentTrain){
			case "monorailtrain":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"monorailtrain");
				break;
			case "maglevtrain":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"maglevtrain");
				break;
			case "tram":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"tram");
				break;
			case "subway":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"subway");
				break;
			case "underseatrain":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"underseatrain");
				break;
			case "bullet":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"bullet");
				break;
			case "cablecar":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"cablecar");
				break;
			case "highspeedrail":canvas = (GameObject)Resources.Load (trainAssemblyprefabPath+"highspeedtrain");
				break;
			default:return;
			}
			// Stored in driveG too, replacing any earlier drive or puzzle instance reference.
			driveG=Instantiate (canvas);
			driveG.transform.SetParent (GameObject.Find ("Canvas").transform);
			driveG.GetComponent <RectTransform> ().offsetMax =Vector2.zero;
			driveG.GetComponent <RectTransform> ().offsetMin =Vector2.zero;
			driveG.GetComponent <RectTransform> ().localScale =new Vector3(1f,1f,1f);	
			driveG.GetComponent <RectTransform> ().anchoredPosition3D =Vector3.zero;
		});
		transform.Find ("games/bg/btn_quit").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			// Closing the panel leaves currentTrain as it was; the next train button overwrites
			// it.
			transform.Find("games").gameObject.SetActive (false);
			AudioManager.instance.PlayMuseumBgMusic();
		});

		//handle ui main btn
		transform.Find ("btn_return").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			SceneManager.LoadScene ("Main");
		});

		transform.Find ("bg/allbuttons/btn_gamezone").GetComponent<Button> ().onClick.AddListener (delegate() {
			// Disabled until the fade's OnComplete re-enables it, so repeated clicks cannot start
			// overlapping fades.
			transform.Find ("bg/allbuttons/btn_gamezone").GetComponent<Button>().enabled=false;
			AudioManager.instance.PlaySound("click_bridge_sound");
			// Mask alpha is the toggle state. Exactly 0 fades it to 1 over one second, and any
			// other alpha fades it back to 0.
			if(transform.Find ("bg/secondlevel/gamezone/mask").GetComponent<Image> ().color.a==0){
				transform.Find ("bg/secondlevel/gamezone/mask").GetComponent<Image> ().DOFade (1f, 1f).OnComplete(delegate(){
					transform.Find ("bg/allbuttons/btn_gamezone").GetComponent<Button>().enabled=true;
				});
			}else{
				transform.Find ("bg/secondlevel/gamezone/mask").GetComponent<Image> ().DOFade (0, 1f).OnComplete(delegate(){
					transform.Find ("bg/allbuttons/btn_gamezone").GetComponent<Button>().enabled=true;
				});
			}

		});
		transform.Find ("bg/allbuttons/btn_transportTrain").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlaySound("track_train_sound");
		});
		transform.Find ("bg/allbuttons/btn_bridge").GetComponent<Button> ().onClick.AddListener (delegate() {
			// Same re-entry guard as the game-zone button: re-enabled only when the light fade
			// completes.
			transform.Find ("bg/allbuttons/btn_bridge").GetComponent<Button>().enabled=false;
			AudioManager.instance.PlaySound("click_bridge_sound");
			// Red light alpha is the bridge state. At 0 the poles rotate to their raised angles
			// and the light fades in; otherwise the poles rotate back and the light fades out, all
			// over one second.
			if(transform.Find ("bg/thirdlevel/carpole_substrate_right/light_red").GetComponent<Image> ().color.a==0){
				transform.Find ("bg/thirdlevel/carpole_substrate_right/carpole").GetComponent<RectTransform> ().DORotate(new Vector3(0f,180f,0f),1f);
				transform.Find ("bg/thirdlevel/carpole_substrate_left/carpole").GetComponent<RectTransform> ().DORotate(new Vector3(0f,0f,-15f),1f);
				transform.Find ("bg/thirdlevel/carpole_substrate_right/light_red").GetComponent<Image> ().DOFade (1f, 1f).OnComplete(delegate(){
					transform.Find ("bg/allbuttons/btn_bridge").GetComponent<Button>().enabled=true;
				});
			}else{
				// The right pole uses a local rotation here while the other pole tweens use world
				// rotation, so the two directions target different spaces.
				transform.Find ("bg/thirdlevel/carpole_substrate_right/carpole").GetComponent<RectTransform> ().DOLocalRotate(new Vector3(0f,180f,55f),1f);
				transform.Find ("bg/thirdlevel/carpole_substrate_left/carpole").GetComponent<RectTransform> ().DORotate(new Vector3(0f,0f,30f),1f);
				transform.Find ("bg/thirdlevel/carpole_substrate_right/light_red").GetComponent<Image> ().DOFade (0, 1f).OnComplete(delegate(){
					transform.Find ("bg/allbuttons/btn_bridge").GetComponent<Button>().enabled=true;
				});
			}
		});
	}
	/// <summary>
	/// Fills the lock panel from the current language. The price label is written only when
	/// IapManager returns a non-empty price; otherwise it keeps its existing text.
	/// </summary>
	private void RefreshText(){
		jsonData = LanguageManager.instance.GetUILanguage ();
		if (IapManager.instance.GetIAPPrice ("IAPID_ALLTRAIN") != string.Empty) {
			transform.Find ("lock/btn_buy/txt_price"	   ).GetComponent<Text>().text	=			 IapManager.instance.GetIAPPrice ("IAPID_ALLTRAIN");
		}
		transform.Find ("lock/btn_preview/txt_preview"	   ).GetComponent<Text> ().text = jsonData ["Free Preview"].ToString();
		// For Arabic the label is turned 180° about Y to mirror it; otherwise the rotation is
		// reset to identity.
		if(LanguageManager.instance.GetisArabic()){
			transform.Find ("lock/btn_preview/txt_preview").GetComponent<RectTransform>().localRotation= Quaternion.Euler(0f,180f,0);	
		}else{
			transform.Find ("lock/btn_preview/txt_preview").GetComponent<RectTransform>().localRotation= Quaternion.Euler(0f,0f,0);	
		}
		transform.Find ("lock/btn_preview/txt_preview").GetComponent<Text>().font = LanguageManager.instance.GetFont ();
	}
	/// <summary>
	/// Only these five trains have lock icons; each icon is shown while LevelManager reports its
	/// train still locked.
	/// </summary>
	public void ShowTrainLock(){
		transform.Find ("lock").gameObject.SetActive (false);
		transform.Find ("bg/alllocks/monorailtrain").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("monorailtrain"));
		transform.Find ("bg/alllocks/cablecar").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("cablecar"));
		transform.Find ("bg/alllocks/tram").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("tram"));
		transform.Find ("bg/alllocks/bullet").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("bullet"));
		transform.Find ("bg/alllocks/underseatrain").gameObject.SetActive (!LevelManager.instance.isTrainunLock ("underseatrain"));
	}
	/// <summary>
	/// Starts the all-train purchase, then detaches both handlers before destroying the gate, so
	/// the destroyed gate keeps no reference to this screen.
	/// </summary>
	private void OnParentAgree(){
		IapManager.instance.BuyAllTrain ();
		parentalGate.onParentAgree-=OnParentAgree;
		parentalGate.onParentNotAgree-=OnParentNotAgree;
		Destroy (parentalGate.gameObject);
	}
	/// <summary>
	/// Declining does the same cleanup without buying; the lock panel stays open.
	/// </summary>
	private void OnParentNotAgree(){
		parentalGate.onParentAgree-=OnParentAgree;
		parentalGate.onParentNotAgree-=OnParentNotAgree;
		Destroy (parentalGate.gameObject);
	}
}
