/*
 * A drag-and-drop assembly puzzle on a UI canvas. Pressing on a collider tagged "traincomponent"
 * hides that part in "choose" and shows a "target" image of it that follows the pointer. On
 * release, if the image is within distanceThreshold of the matching slot under "train", the slot
 * fades in and the next part appears in "choose", in the order chair, compressor_unit,
 * driving_seat, liquid_nitrogen, tv. A miss puts the part back. After the tv, a chain of tweens
 * plays the finale and then destroys the object. CurrentComponents and targetPos carry the pick
 * from the press frame to the release frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;
public class maglevassembly : MonoBehaviour {

	/// <summary>
	/// Texture for the picked part, loaded from Resources; its pixel width and height also become
	/// the size of the drag image.
	/// </summary>
	private Texture2D ingredientTex;

	/// <summary>
	/// Resources folder prefix, joined with the part name, e.g. "TrainAssembly/3_maglevtrain/" +
	/// "tv".
	/// </summary>
	private string targetTexPath = "TrainAssembly/3_maglevtrain/";

	/// <summary>
	/// Name of the part being dragged. It is set on press and cleared after a successful drop; an
	/// empty value means no part was picked.
	/// </summary>
	private string CurrentComponents = string.Empty;

	/// <summary>
	/// Largest anchored-space distance between the dropped image and its slot that still counts as
	/// a fit; the test is strict, so 299 passes and 300 fails.
	/// </summary>
	public int distanceThreshold = 300;

	/// <summary>
	/// Anchored position of the train slot matching the picked part, read on press and compared on
	/// release.
	/// </summary>
	private Vector2 targetPos = Vector2.zero;

	/// <summary>
	/// Holds the drag image's anchored position so its z can be reset each frame.
	/// </summary>
	private Vector2 targetfinalPos = Vector2.zero;

	/// <summary>
	/// Set during the finale; once true, releases are ignored so no drop logic runs while the train
	/// leaves.
	/// </summary>
	private bool GameSucceed;
	// Use this for initialization
	void Start () {
		// Shrink is used while the puzzle is open; both exit paths set the parent scaler back to
		// Expand.
		transform.parent.GetComponent<CanvasScaler> ().screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
		transform.Find ("btn_return").GetComponent<Button> ().onClick.AddListener (delegate {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			gameObject.SetActive (false);
			// Destroy takes effect at the end of the frame, so the parent lookup on the next line
			// still works.
			Destroy(gameObject);
			transform.parent.GetComponent<CanvasScaler> ().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

		});
		// The hint only shows when tips are on and the TipsManager flag for this puzzle is set.
		if(TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel2puzzlegame()){
			transform.Find ("tip").gameObject.SetActive (true);
			transform.Find ("tip").GetComponent<RectTransform> ().anchoredPosition = transform.Find ("choose").GetComponent<RectTransform> ().anchoredPosition;
			// The hint moves from the choose area to the train over 2 seconds; a loop count of -1
			// repeats it forever until killed.
			transform.Find ("tip").DOMove (transform.Find ("train").position,2f).SetLoops(-1);
		}
		AudioManager.instance.PlayVoice ("maglevtrain");
	}

	// Update is called once per frame
	void Update () {
		// Any press hides the hint and kills its tween, every frame the button is held.
		if (Input.GetMouseButton (0)) {
			transform.Find ("tip").gameObject.SetActive (false);
			transform.Find ("tip").GetComponent<RectTransform> ().DOKill ();
			if (transform.Find ("target").gameObject.activeSelf) {
				// ScreenToWorldPoint gives the camera's z, so the next two lines reset the
				// anchored z to 0 to keep the image on the canvas plane.
				transform.Find ("target").position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				targetfinalPos = transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition;
				transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (targetfinalPos.x,targetfinalPos.y,0f);
			}else{
				// A raycast with a zero direction only returns a collider under the pointer's
				// point.
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero); 
				if (hit.collider != null && hit.collider.gameObject.tag == "traincomponent") {
					// Each branch below runs the same steps and differs only in the part name.
					if( hit.collider.gameObject.name == "chair"){
						AudioManager.instance.PlayButtonSound();
						CurrentComponents = "chair";
						// The sprite uses the whole texture with a centered pivot and starts at
						// the picked part's position.
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width,ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (false);	
						targetPos = transform.Find ("train/"+CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "compressor_unit"){
						AudioManager.instance.PlayButtonSound();
						CurrentComponents ="compressor_unit";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width,ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (false);	
						targetPos = transform.Find ("train/"+CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "driving_seat"){
						AudioManager.instance.PlayButtonSound();
						CurrentComponents = "driving_seat";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width,ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (false);	
						targetPos = transform.Find ("train/"+CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "liquid_nitrogen"){
						AudioManager.instance.PlayButtonSound();
						CurrentComponents ="liquid_nitrogen";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width,ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (false);	
						targetPos = transform.Find ("train/"+CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "tv"){
						AudioManager.instance.PlayButtonSound();
						CurrentComponents ="tv";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform>().sizeDelta = new Vector2(ingredientTex.width,ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);	
						transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (false);	
						targetPos = transform.Find ("train/"+CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}
				}
			}
		}
		if (Input.GetMouseButtonUp (0) && !GameSucceed) {
			// Compares anchored positions, e.g. a drop at (100,0) with the slot at (350,0) is 250
			// away and fits with the default 300.
			if(Vector2.Distance( transform.Find("target").GetComponent<RectTransform>().anchoredPosition,targetPos) < distanceThreshold){
				
				transform.Find ("target").gameObject.SetActive (false);
				// The star is placed where the image was dropped; the position is still readable
				// after deactivation.
				transform.Find ("star").position = transform.Find("target").position;
				if(CurrentComponents == "chair"){
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					// The next part is shown only after the 0.5 s slot fade completes, which
					// enforces the assembly order.
					transform.Find ("train/chair").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
						AudioManager.instance.PlayVoice("trainseat");
						transform.Find ("choose/compressor_unit").gameObject.SetActive (true);
					});
				}else if(CurrentComponents == "compressor_unit"){
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/compressor_unit").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
						AudioManager.instance.PlayVoice("compressorunit");
						transform.Find ("choose/driving_seat").gameObject.SetActive (true);
					});
				}else if(CurrentComponents == "driving_seat"){
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/driving_seat").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
						AudioManager.instance.PlayVoice("driverseat");
						transform.Find ("choose/liquid_nitrogen").gameObject.SetActive (true);
					});
				}else if(CurrentComponents == "liquid_nitrogen"){
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/liquid_nitrogen").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
						AudioManager.instance.PlayVoice("liquiddevice");
						transform.Find ("choose/tv").gameObject.SetActive (true);
					});
				}else if(CurrentComponents == "tv"){
					AudioManager.instance.PlaySound("correct_prompt");
					// The last part hides the whole choose panel, since nothing is left to pick.
					transform.Find ("choose").gameObject.SetActive (false);
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/tv").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
						AudioManager.instance.PlayVoice("stationdisplayscreen");
						// The finale runs as nested tweens: the complete image fades in, the intro
						// head slides in, the train slides off to x 1300, and the background fades
						// before teardown.
						transform.Find ("train/complete").GetComponent<Image> ().DOFade (1f, 1.5f).OnComplete (() => {
							transform.Find ("introduction").gameObject.SetActive (true);
							transform.Find ("introduction/maglev_head").GetComponent<RectTransform>().DOAnchorPosY(70f,2f).SetEase(Ease.OutExpo).OnComplete(()=>{
								transform.Find ("introduction").gameObject.SetActive (false);
								AudioManager.instance.PlaySound("track_train_sound");
								transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1300f,2f).SetEase(Ease.InSine).OnComplete(()=>{
									AudioManager.instance.PlaySound("game_completion_sound");
									transform.Find("star_blue").gameObject.SetActive(true);
									// The ad rectangle is a centered half-screen box, e.g.
									// 1920x1080 gives x 480, y 270, width 960, height 540.
									ADManager.instance.ShowNativeAd2("levelup",new Rect(Screen.width/4f,Screen.height/4f,Screen.width/2f,Screen.height/2f));
									transform.Find("bg").GetComponent<Image>().DOFade(1f,3f).OnComplete(()=>{
										gameObject.SetActive(false);
										ADManager.instance.HideNativeAd();
										Destroy (gameObject);
										transform.parent.GetComponent<CanvasScaler> ().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
									});
								});
								// Set when the head animation ends, while the train tween is
								// already running.
								GameSucceed = true;
							});
						});
					});
				}
				// Clearing the name after a fit makes the next press start a fresh pick.
				CurrentComponents = string.Empty;
			}else{
				// On a miss the part returns to the choose panel and the drag image is hidden.
				transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (true);	
				transform.Find ("target").gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Shows the shared star object for showtime seconds and then hides it again.
	/// </summary>
	IEnumerator ShowParticalStar(float showtime){
		transform.Find ("star").gameObject.SetActive (true);
		yield return new WaitForSeconds (showtime);
		transform.Find ("star").gameObject.SetActive (false);
	}
}
