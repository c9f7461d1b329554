/*
 * Runs a drag-and-drop train assembly puzzle on a UI canvas. Pressing on a tagged part under
 * "choose" hides it and shows a "target" image with that part's texture, which then follows the
 * pointer. On release, a drop near the matching slot under "train" fades the slot in and reveals
 * the next part: axle, driving seat, seat, handle, then route sheet. A drop elsewhere puts the
 * part back. After the last part, a chain of tweens plays the finish, then the object destroys
 * itself and restores the parent scaler's match mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using DG.Tweening.Core;

public class monorailassembly : MonoBehaviour {
	/// <summary>
	/// Texture loaded for the part being dragged, used to build the target's sprite and size.
	/// </summary>
	Texture2D ingredientTex;
	/// <summary>
	/// Resources folder prefix; the part name is appended to form the load path.
	/// </summary>
	string targetTexPath = "TrainAssembly/4_monorailtrain/";
	/// <summary>
	/// Name of the part currently picked up, also used as its child name under "choose" and
	/// "train"; reset to empty after a successful drop.
	/// </summary>
	string CurrentComponents = string.Empty;
	/// <summary>
	/// Set only at the end of the final animation, after which releases are ignored.
	/// </summary>
	bool GameSucceed;

	/// <summary>
	/// Maximum distance, in anchored-position units, between the dragged image and its slot for a
	/// drop to count.
	/// </summary>
	public int distanceThreshold = 300;
	/// <summary>
	/// Anchored position of the slot for the part being dragged, read when the part is picked up.
	/// </summary>
	Vector2 targetPos = Vector2.zero;
	Vector2 targetfinalPos = Vector2.zero;

	/// <summary>
	/// Switches the parent CanvasScaler to Shrink for this puzzle; both exit paths set it back to
	/// Expand.
	/// </summary>
	void Start(){
		transform.parent.GetComponent<CanvasScaler> ().screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
		transform.Find ("btn_return").GetComponent<Button> ().onClick.AddListener (()=>{
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			gameObject.SetActive(false);
			// Destroy takes effect at the end of the frame, so transform.parent can still be
			// reached on the next line.
			Destroy(gameObject);
			transform.parent.GetComponent<CanvasScaler> ().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
		});
		// When tips are on, a hint moves from the parts area to the train every 2 seconds; a loop
		// count of -1 repeats it without end.
		if (TipsManager.instance.GetisShowTips () && TipsManager.instance.Getlevel3puzzlegame()) {
			transform.Find ("tip").gameObject.SetActive (true);
			transform.Find ("tip").GetComponent<RectTransform> ().anchoredPosition = transform.Find ("choose").GetComponent<RectTransform> ().anchoredPosition;
			transform.Find ("tip").DOMove(transform.Find ("train").position, 2f).SetLoops(-1);
		}
		AudioManager.instance.PlayVoice ("monorailtrain");
	}

	/// <summary>
	/// Pointer input is polled each frame: holding either drags the active target or tries to pick
	/// up a part, and release judges the drop.
	/// </summary>
	void Update () {
		if (Input.GetMouseButton (0)) {
			// Any press stops and hides the hint for good.
			transform.Find ("tip").gameObject.SetActive (false);
			transform.Find ("tip").GetComponent<RectTransform> ().DOKill ();
			if (transform.Find ("target").gameObject.activeSelf) {
				// ScreenToWorldPoint keeps the camera's z, so the next two lines keep the anchored
				// x and y and reset z to 0 so the image stays on the canvas plane.
				transform.Find ("target").position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				targetfinalPos = transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition;
				transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (targetfinalPos.x, targetfinalPos.y, 0);
			}else if(!transform.Find("target").gameObject.activeSelf){
				// A zero-direction ray is a point test: it hits whichever 2D collider lies under
				// the pointer.
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				//Check whether there is a collider on the ray (hit an object), and judge whether it is the target object of the drag and drop
				if(hit.collider != null && hit.collider.gameObject.tag == "traincomponent"){
					// Each branch below differs only in the part name: load its texture, size the
					// target to the texture's pixel size, put it at the part's place, hide the
					// original and record the slot position.
					if (hit.collider.gameObject.name == "axle") {
						AudioManager.instance.PlayButtonSound ();
						CurrentComponents = "axle";
						ingredientTex =  Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
						// The pivot (0.5, 0.5) centres the sprite so it sits over the pointer.
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true); 
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					} else if(hit.collider.gameObject.name == "driving_seat"){
						AudioManager.instance.PlayButtonSound ();
						CurrentComponents = "driving_seat";
						ingredientTex =  Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true); 
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "seat"){
						AudioManager.instance.PlayButtonSound ();
						CurrentComponents = "seat";
						ingredientTex =  Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true); 
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "handle"){
						AudioManager.instance.PlayButtonSound ();
						CurrentComponents = "handle";
						ingredientTex =  Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true); 
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if(hit.collider.gameObject.name == "route_sheet"){
						AudioManager.instance.PlayButtonSound ();
						CurrentComponents = "route_sheet";
						ingredientTex =  Resources.Load(targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true); 
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}
				}
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			if (!GameSucceed) {
				// If no part was picked up, targetPos keeps its last value, and no branch below
				// matches.
				if (Vector2.Distance (transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition, targetPos) < distanceThreshold) {
					transform.Find ("target").gameObject.SetActive (false);
					// The star effect appears where the part was dropped.
					transform.Find ("star").position = transform.Find ("target").position;
					if (CurrentComponents == "axle") {
						AudioManager.instance.PlaySound ("correct_prompt");
						StartCoroutine (ShowParticalStar (1f));
						// Each fade brings the slot image to full alpha in 0.5 seconds; only after
						// it ends does the narration play and the next part appear.
						transform.Find ("train/axle").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
							AudioManager.instance.PlayVoice ("wheelsystem");
							transform.Find ("choose/driving_seat").gameObject.SetActive (true);
						});
					}else if(CurrentComponents == "driving_seat"){
						AudioManager.instance.PlaySound ("correct_prompt");
						StartCoroutine (ShowParticalStar (1f));
						transform.Find ("train/driving_seat").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
							AudioManager.instance.PlayVoice ("driverseat");
							transform.Find ("choose/seat").gameObject.SetActive (true);
						});
					}else if(CurrentComponents == "seat"){
						AudioManager.instance.PlaySound ("correct_prompt");
						StartCoroutine (ShowParticalStar (1f));
						transform.Find ("train/seat").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
							AudioManager.instance.PlayVoice ("trainseat");
							transform.Find ("choose/handle").gameObject.SetActive (true);
						});
					}else if(CurrentComponents == "handle"){
						AudioManager.instance.PlaySound ("correct_prompt");
						StartCoroutine (ShowParticalStar (1f));
						transform.Find ("train/handle").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
							AudioManager.instance.PlayVoice ("passengerhandrail");
							transform.Find ("choose/route_sheet").gameObject.SetActive (true);
						});
					}else if(CurrentComponents == "route_sheet"){
						AudioManager.instance.PlaySound ("correct_prompt");
						// The parts area is hidden at once, so nothing more can be picked up while
						// the finish plays.
						transform.Find ("choose").gameObject.SetActive (false);
						StartCoroutine (ShowParticalStar (1f));
						transform.Find ("train/route_sheet").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
							AudioManager.instance.PlayVoice ("stationdisplayscreen");
							transform.Find ("train/complete").GetComponent<Image> ().DOFade (1f, 1.5f).OnComplete (() => {
								// GameSucceed is set only after the complete-train image has faded
								// in, 2 seconds after the drop.
								GameSucceed = true;
								transform.Find ("introduction").gameObject.SetActive (true);
								transform.Find ("bg").GetComponent<Image> ().DOFade (1f, 1f).SetEase(Ease.OutExpo).OnComplete (() => {
									transform.Find ("introduction/lighting").gameObject.SetActive(true);
									AudioManager.instance.PlaySound ("power_ups_sound");
									// The listener runs when the lighting path tween ends, which
									// starts the train's exit.
									transform.Find ("introduction/lighting").GetComponent<DOTweenPath> ().onComplete.AddListener (() => {
										transform.Find ("introduction").gameObject.SetActive (false);
										AudioManager.instance.PlaySound ("track_train_sound");
										// The train slides to anchored x 1300 over 2 seconds,
										// easing in.
										transform.Find ("train").GetComponent<RectTransform> ().DOAnchorPosX (1300f, 2f).SetEase(Ease.InSine).OnComplete (() => {
											AudioManager.instance.PlaySound ("game_completion_sound");
											transform.Find ("star_blue").gameObject.SetActive(true);
											// The ad rect is centred and half the screen's size,
											// e.g. 1920x1080 gives x 480, y 270, 960 wide, 540
											// high.
											ADManager.instance.ShowNativeAd2 ("levelup", new Rect (Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
											// The background is already at alpha 1 from the
											// earlier fade, so this tween acts as a 3-second wait
											// before teardown.
											transform.Find ("bg").GetComponent<Image> ().DOFade (1f, 3f).OnComplete (() => {
												gameObject.SetActive(false);
												ADManager.instance.HideNativeAd ();
												Destroy(gameObject);
												transform.parent.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
											});
										});
									});
								});
							});
						});
					}
					// Cleared so that a later release with no part picked up matches no branch.
					CurrentComponents = string.Empty;
				} else {
					// The drop missed, so the part goes back to its place in the parts area and
					// the dragged image is hidden.
					transform.Find ("choose/" + CurrentComponents).gameObject.SetActive(true);
					transform.Find ("target").gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Shows the star for showtime seconds; each call hides it when its own wait ends.
	/// </summary>
	IEnumerator ShowParticalStar(float showtime){
		transform.Find ("star").gameObject.SetActive (true);
		yield return new WaitForSeconds (showtime);
		transform.Find ("star").gameObject.SetActive (false);
	}
}
