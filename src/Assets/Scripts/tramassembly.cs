/*
 * Runs a drag-and-drop puzzle in which the player builds a tram from five parts on a Unity UI
 * panel. Start wires the return button and may play a looping hint animation. While the mouse is
 * held, Update either drags the shared "target" image or raycasts for a part to pick up. On
 * release, the part snaps into its slot under "train" if it is close enough, and the next part is
 * unlocked in the order chair, driver seat, pantograph, route sheet, shaft system. After the last
 * part, a chain of tweens runs and then destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class tramassembly : MonoBehaviour {
	/// <summary>
	/// Texture of the part being dragged, loaded from Resources; its width and height set the size
	/// of the target sprite.
	/// </summary>
	Texture2D ingredientTex;
	/// <summary>
	/// Becomes true only when the finished tram image has faded in, and from then on mouse releases
	/// are ignored.
	/// </summary>
	bool GameSucceed;
	/// <summary>
	/// Resources prefix; the part name is appended, so "chair" loads "TrainAssembly/7_tram/chair".
	/// </summary>
	string targetTexPath = "TrainAssembly/7_tram/";
  /// <summary>
  /// Name of the held part, which doubles as the child name under both "choose/" and "train/"; an
  /// empty string means no part is held.
  /// </summary>
  string CurrentComponents=string.Empty;
	/// <summary>
	/// Measured in anchoredPosition units: a drop at (100,0) with the slot at (0,250) is about 269
	/// away, which is under 300, so the part snaps.
	/// </summary>
	public int distanceThreshold = 300;//图片移动吸咐的敏感距离-（修改这个值时多试验）
  /// <summary>
  /// Compared directly with target's anchoredPosition, which is relative to target's own parent.
  /// </summary>
  Vector2 targetPos = Vector2.zero;//目标图片位置（和实际移动的图片位置有一个偏移量）
  Vector2 targetfinalPos = Vector2.zero;//实际移动的图片位置

	void Start () {
    
    // Leaving through this button plays the button sound, requests an interstitial ad and destroys
    // the whole panel without finishing the puzzle.
    transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(delegate () {
			AudioManager.instance.PlayButtonSound();
			ADManager.instance.ShowInterstitialVideoAd("homepage");
			gameObject.SetActive(false);
			Destroy(gameObject);
		});

		// The hint appears only when both TipsManager checks pass; it starts at the parts area and
		// moves toward the tram.
		if(TipsManager.instance.GetisShowTips()&&TipsManager.instance.Getlevel5puzzlegame()){
			transform.Find("tip").gameObject.SetActive(true);
			transform.Find("tip").GetComponent<RectTransform> ().anchoredPosition = transform.Find("choose").GetComponent<RectTransform> ().anchoredPosition;
			// A loop count of -1 repeats the 2-second move without end until it is killed in
			// Update.
			transform.Find("tip").DOMove (transform.Find("train").position,2f).SetLoops(-1);
		}
		AudioManager.instance.PlayVoice ("streetcar");
	}	

	void Update () {
		//判断碰撞，按下图片后，
		if (Input.GetMouseButton(0))
		{
			// Any press hides the hint and kills its tween, so the hint stops at the first touch.
			transform.Find ("tip").gameObject.SetActive (false);
			transform.Find ("tip").GetComponent<RectTransform> ().DOKill ();
			// An active target means a part is already held, so it follows the pointer instead of
			// picking a new part.
			if (transform.Find ("target").gameObject.activeSelf) {
				// ScreenToWorldPoint carries the camera's z, so the next two lines reset z to 0
				// while keeping the x and y.
				transform.Find ("target").position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				targetfinalPos = transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition;
				transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (targetfinalPos.x, targetfinalPos.y, 0);
			} else {
				Vector2 screentoworldpos=Camera.main.ScreenToWorldPoint (Input.mousePosition);
				// A raycast with a zero direction works as a point test at the pointer position.
				RaycastHit2D hit = Physics2D.Raycast( screentoworldpos , Vector2.zero);
				// Only colliders tagged "traincomponent" whose name matches one of the five
				// branches are picked up; any other hit is ignored.
				if (hit.collider != null&&hit.collider.gameObject.tag=="traincomponent") {
					// All five branches run the same steps and differ only in the part name.
					if (hit.collider.gameObject.name == "chair") {
						AudioManager.instance.PlayButtonSound ();
						//选中物体（后续流程都不变）
						CurrentComponents = "chair";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						// The drag starts at the part's own position so the image does not jump to
						// the pointer.
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						//拖拽的类型物体隐藏选择位置
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						//获取X，Y轴的终点位置
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					} else if (hit.collider.gameObject.name == "drivering_seat") {
						AudioManager.instance.PlayButtonSound ();
						//选中物体（后续流程都不变）
						CurrentComponents = "drivering_seat";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						//拖拽的类型物体隐藏选择位置
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						//获取X，Y轴的终点位置
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if (hit.collider.gameObject.name == "pantograph") {
						AudioManager.instance.PlayButtonSound ();
						//选中物体（后续流程都不变）
						CurrentComponents = "pantograph";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						//拖拽的类型物体隐藏选择位置
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						//获取X，Y轴的终点位置
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if (hit.collider.gameObject.name == "route_sheet") {
						AudioManager.instance.PlayButtonSound ();
						//选中物体（后续流程都不变）
						CurrentComponents = "route_sheet";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						//拖拽的类型物体隐藏选择位置
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						//获取X，Y轴的终点位置
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}else if (hit.collider.gameObject.name == "shaft_system") {
						AudioManager.instance.PlayButtonSound ();
						//选中物体（后续流程都不变）
						CurrentComponents = "shaft_system";
						ingredientTex = Resources.Load (targetTexPath + CurrentComponents) as Texture2D;
						transform.Find ("target").GetComponent<Image> ().sprite = Sprite.Create (ingredientTex, new Rect (0, 0, ingredientTex.width, ingredientTex.height), new Vector2 (0.5f, 0.5f));
						transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = new Vector2 (ingredientTex.width, ingredientTex.height);
						transform.Find ("target").position = hit.collider.transform.position;
						transform.Find ("target").gameObject.SetActive (true);
						//拖拽的类型物体隐藏选择位置
						transform.Find ("choose/" + CurrentComponents).gameObject.SetActive (false);
						//获取X，Y轴的终点位置
						targetPos = transform.Find ("train/" + CurrentComponents).GetComponent<RectTransform> ().anchoredPosition;
					}
				}
			}
		}
    //结束触摸绘制
    if (Input.GetMouseButtonUp(0)&&!GameSucceed) {
			//判断目标位置相对于当前位置的距离
			if (Vector2.Distance (transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition, targetPos) < distanceThreshold) {
				// The star effect is placed where the part was dropped.
				transform.Find ("target").gameObject.SetActive(false);
				transform.Find ("star").position = transform.Find ("target").position;
				if(CurrentComponents=="chair") {
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					// The next part's chooser appears only when the fade ends, so it cannot be
					// picked up before the current part is shown in place.
					transform.Find("train/chair").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(delegate () {
						AudioManager.instance.PlayVoice ("carseat");
						transform.Find ("choose/drivering_seat").gameObject.SetActive(true);
					});
				}else if(CurrentComponents=="drivering_seat") {
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/drivering_seat").GetComponent <Image> ().DOFade (1f,0.5f).OnComplete(delegate () {
						AudioManager.instance.PlayVoice ("driverseat");
						transform.Find ("choose/pantograph").gameObject.SetActive(true);
					});
				}else if(CurrentComponents=="pantograph") {
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/pantograph").GetComponent <Image> ().DOFade (1f,0.5f).OnComplete(delegate () {
						AudioManager.instance.PlayVoice ("pantograph");
						transform.Find ("choose/route_sheet").gameObject.SetActive(true);
					});
				}else if(CurrentComponents=="route_sheet") {
					AudioManager.instance.PlaySound("correct_prompt");
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/route_sheet").GetComponent<Image> ().DOFade (1f,0.5f).OnComplete(delegate () {
						AudioManager.instance.PlayVoice ("stationdisplayscreen");
						transform.Find ("choose/shaft_system").gameObject.SetActive(true);
					});
				}else if(CurrentComponents=="shaft_system") {
					AudioManager.instance.PlaySound("correct_prompt");
					// At the last part the whole parts area is hidden because no parts remain to
					// choose.
					transform.Find ("choose").gameObject.SetActive(false);
					StartCoroutine(ShowParticalStar(1f));
					transform.Find ("train/shaft_system").GetComponent<Image> ().DOFade (1f,0.5f).OnComplete(delegate () {
						AudioManager.instance.PlayVoice ("wheelsystem");
						transform.Find ("train/complete").GetComponent<Image> ().DOFade (1f,1.5f).OnComplete(delegate () {
							// Set only after the complete image has fully faded in, so releases
							// during the ending chain still reach this block.
							GameSucceed=true;
							transform.Find ("lighting").gameObject.SetActive(true);
							AudioManager.instance.PlaySound("power_ups_sound");
							// The listener runs when the lighting object's path tween completes,
							// and only then does the tram start moving.
							transform.Find ("lighting").GetComponent<DG.Tweening.DOTweenPath>().onComplete.AddListener(delegate (){
								transform.Find ("lighting").gameObject.SetActive(false);
								AudioManager.instance.PlaySound("track_train_sound");
								// The tram slides to x = 1300 over 2 seconds, speeding up as it
								// goes.
								transform.Find ("train").GetComponent<RectTransform> ().DOAnchorPosX(1300f,2f).SetEase(Ease.InSine).OnComplete(delegate () {
									AudioManager.instance.PlaySound("game_completion_sound");
									transform.Find ("star_blue").gameObject.SetActive (true);
									// The ad rectangle is centred at half the screen size; on a
									// 1920×1080 screen it is x 480, y 270, w 960, h 540.
									ADManager.instance.ShowNativeAd2 ("levelup", new Rect (Screen.width/4f, Screen.height/4f, Screen.width/2f,Screen.height/2f));
									// Once the background has faded in over 3 seconds, the panel
									// is hidden, the native ad is hidden and the panel is
									// destroyed.
									transform.Find ("bg").GetComponent<Image> ().DOFade (1f,3f).OnComplete (delegate () {
										gameObject.SetActive (false);
										ADManager.instance.HideNativeAd ();
										Destroy (gameObject);
									});
								});
							});
						});
					});
				}
        // The selection is cleared only after a snap.
        CurrentComponents=string.Empty;
			}
			//图片回归原位
			else {
				// On a miss the part goes back to the parts area and the drag copy is hidden;
				// CurrentComponents and targetPos keep their values until the next pick.
				transform.Find ("choose/"+CurrentComponents).gameObject.SetActive (true);
				transform.Find ("target").gameObject.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Shows the star for showtime seconds; when runs overlap, the earlier run hides the star
	/// before the later one ends.
	/// </summary>
	IEnumerator ShowParticalStar(float showtime)
	{
		transform.Find ("star").gameObject.SetActive (true);
		yield return new WaitForSeconds (showtime);
		transform.Find ("star").gameObject.SetActive (false);
	}
}
