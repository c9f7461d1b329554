/*
 * Runs a drag-to-board scene in which a train slides in and its door fades in, and only then are
 * the three kiosk buttons enabled and dragging allowed. Each kiosk button spawns a full-screen
 * prefab under the Canvas. The tips overlay and a looping tip_person walk hint guide the player as
 * individual tips are dismissed. Update lets the player drag the target marker, and releasing it
 * near the door's anchored position sends the train off and loads TrainGame. A miss snaps the
 * marker back to initializedPos, which CheckTicketSucceed can move to secondplace, while
 * GameisBegin gates all of this input.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class underseatrainSceneM :MonoBehaviour {

	/// <summary>
	/// Gates the drag and drop handling in Update. It becomes true only after the arrival and door
	/// fade tweens finish, and false again on a successful drop so the win sequence runs once.
	/// </summary>
	private bool GameisBegin = false;
	/// <summary>
	/// Resources folder prefix, and each kiosk button appends its own prefab name.
	/// </summary>
	string GamePrefabPath = "TicketGame/GamePrefab/";
	/// <summary>
	/// Scratch value used to flatten the dragged marker's z to zero.
	/// </summary>
	Vector2 targetfinalPos = Vector2.zero;
	/// <summary>
	/// Goal for the drop test, holding the door's anchored position as read in Start.
	/// </summary>
	Vector2 targetPos = Vector2.zero;
	/// <summary>
	/// Drop radius in anchored-position units. The test is strict, so a drop exactly 100 away
	/// counts as a miss.
	/// </summary>
	float distanceThreshold = 100;
	/// <summary>
	/// Where a missed drop sends the marker back. It starts at the marker's own position and is
	/// moved to secondplace by CheckTicketSucceed.
	/// </summary>
	Vector2 initializedPos = Vector2.zero;

	void Start () {
		AudioManager.instance.PlaySound("train_arrival_sound");
		AudioManager.instance.PlayVoice("highspeedsubmarinetrain");

		// The tips overlay is shown only when both tips flags are set.
		if(TipsManager.instance.GetisShowTips() && TipsManager.instance.Getlevel4Ticketgame()){
			transform.Find("tips").gameObject.SetActive(true);
		}

		// Read before any drag can happen, so a miss can restore this position.
		initializedPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
		targetPos = transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition;

		//列车进站
		transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(-120f,3f)
			.OnComplete(delegate(){
				//入站完成
				transform.Find("train_door").GetComponent<Image>().DOFade(1f,1f)
					.OnComplete(delegate(){
						// Kiosks only become clickable once the train has stopped and the door is
						// fully visible.
						transform.Find("btn_ticketmachine").GetComponent<Button>().enabled = true;
						transform.Find("btn_securitymachine").GetComponent<Button>().enabled = true;
						transform.Find("btn_ticketoffice").GetComponent<Button>().enabled = true;
						GameisBegin = true;
					});
			});


		// 订票机
		transform.Find("btn_ticketmachine").GetComponent<Button>().
			onClick.AddListener(delegate(){			
				AudioManager.instance.PlaySound("click_demand");
				// Each click creates a new instance, and nothing here removes earlier ones.
				GameObject prefab = Resources.Load(GamePrefabPath + "ticketmachine") as GameObject;
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.SetParent(GameObject.Find("Canvas").transform);
				// Zero offsets stretch the instance to its anchors. Scale and position are reset
				// after SetParent so the parent's transform does not distort it.
				go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

				// Dismisses this kiosk's tip. If the other two tips are also gone, the walk hint
				// loops from the target to the door every 2 s and the overlay hides; otherwise
				// tip_person stays hidden.
				if(transform.Find("tips").gameObject.activeSelf){
					transform.Find("tips/tip_ticketmachine").gameObject.SetActive(false);
					if(!transform.Find("tips/tip_securitymachine").gameObject.activeSelf && !transform.Find("tips/tip_ticketoffice").gameObject.activeSelf){
						transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = 
							transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
						transform.Find("tip_person").gameObject.SetActive(true);
						transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition,2f).SetLoops(-1);

						transform.Find("tips").gameObject.SetActive(false);
					}else{
						transform.Find("tip_person").gameObject.SetActive(false);
					}
				}
					
			});

		// 安检机
		transform.Find("btn_securitymachine").GetComponent<Button>().
		onClick.AddListener(delegate(){			
			AudioManager.instance.PlaySound("click_demand");
			GameObject prefab = Resources.Load(GamePrefabPath + "securitymachine") as GameObject;
			GameObject go = GameObject.Instantiate(prefab);
			go.transform.SetParent(GameObject.Find("Canvas").transform);
			go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

			if(transform.Find("tips").gameObject.activeSelf){
				transform.Find("tips/tip_securitymachine").gameObject.SetActive(false);
				if(!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf && !transform.Find("tips/tip_ticketoffice").gameObject.activeSelf){
					transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = 
						transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
					transform.Find("tip_person").gameObject.SetActive(true);
					transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition,2f).SetLoops(-1);
					transform.Find("tips").gameObject.SetActive(false);
				}else{
					transform.Find("tip_person").gameObject.SetActive(false);
				}
			}

		});
		// 订票处
		transform.Find("btn_ticketoffice").GetComponent<Button>().
		onClick.AddListener(delegate(){			
			AudioManager.instance.PlaySound("click_demand");
			GameObject prefab = Resources.Load(GamePrefabPath + "ticketoffice") as GameObject;
			GameObject go = GameObject.Instantiate(prefab);
			go.transform.SetParent(GameObject.Find("Canvas").transform);
			go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			// Only hides this kiosk's tip, and no walk hint is started here.
			transform.Find("tips/tip_ticketoffice").gameObject.SetActive(false);

		});

		//返回
		transform.Find("btn_return").GetComponent<Button>().
				onClick.AddListener(delegate(){
			// Requests an interstitial ad keyed "homepage", then leaves for the Main scene.
			AudioManager.instance.PlayButtonSound();  ADManager.instance.ShowInterstitialVideoAd("homepage"); SceneManager.LoadScene("Main");
		});
	}

	void Update () {
		if(GameisBegin){
			//单击移动target
			if(Input.GetMouseButton(0)){
				// A raycast with zero direction reports the collider lying under the pointer.
				Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector2.zero);

				// Only a collider tagged ticketgame and named target starts a drag, and the marker
				// follows the pointer on every frame the button is held.
				if (hit.collider != null && hit.collider.gameObject.tag == "ticketgame") {
					if(hit.collider.gameObject.name == "target"){
						transform.Find("target").GetComponent<Animator>().CrossFade("normal",0.01f);
						//move target with mouse
						transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						// Setting the world position takes on the camera's z, so
						// anchoredPosition3D is rewritten with z 0 to keep the marker on the
						// canvas plane.
						targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
						transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x,targetfinalPos.y,0);
						if(transform.Find("tip_person").gameObject.activeSelf){
							transform.Find("tip_person").gameObject.SetActive(false);
						}	 
					}
				}
			}

			//鼠标松开
			if (Input.GetMouseButtonUp(0)){
				// Checked on every release, even without a drag. For example, with the door at
				// (400, 0), a drop at (460, 50) is about 78.1 away and boards, while (500, 0) is
				// exactly 100 and snaps back.
				if( Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition,targetPos) < distanceThreshold) {
					AudioManager.instance.PlaySound("correct_prompt");
					// Cleared first so later frames skip input during the exit animation.
					GameisBegin = false;
					// Places the star burst at the drop point.
					transform.Find("star").transform.position = transform.Find("target").transform.position;
					StartCoroutine(showStar());

					// Locks the kiosks so no prefab can open during the exit.
					transform.Find("btn_ticketmachine").GetComponent<Button>().enabled = false;
					transform.Find("btn_securitymachine").GetComponent<Button>().enabled = false;
					transform.Find("btn_ticketoffice").GetComponent<Button>().enabled = false;
					transform.Find("target").gameObject.SetActive(false);

					//target位置正确
					transform.Find("train_door").GetComponent<Image>().DOFade(0f,1f)
						.OnComplete(delegate(){
							AudioManager.instance.PlaySound("track_train_sound");

							// After the door's 1 s fade-out, the train accelerates to x 1650 over
							// 3 s, and only then does TrainGame load.
							transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1650f,3f)
								.SetEase(Ease.InSine)
								.OnComplete(delegate(){
									SceneManager.LoadScene("TrainGame");
								});
						});
				}else{
					// On a miss, plays the wave animation and returns the marker to its reset
					// point.
					transform.Find("target").GetComponent<Animator>().CrossFade("wave",0.01f);
					transform.Find("target").GetComponent<RectTransform>().anchoredPosition = initializedPos;
				}

			}
		}
	}

	/// <summary>
	/// Opens the entrance and moves the marker to secondplace, which also becomes the reset point
	/// for later misses.
	/// </summary>
	public void CheckTicketSucceed(){
		transform.Find("entrance_close").gameObject.SetActive(false);
		transform.Find("entrance_open").gameObject.SetActive(true);
		transform.Find("target").GetComponent<RectTransform>().anchoredPosition = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
		initializedPos = transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;

		// When the overlay is up, drops the ticket office tip and starts the walk hint from
		// secondplace once the other two tips are gone. This else pairs with the overlay check, so
		// with the overlay already hidden, tip_person is hidden.
		if(transform.Find("tips").gameObject.activeSelf){
			transform.Find("tips/tip_ticketoffice").gameObject.SetActive(false);
			if(!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf && !transform.Find("tips/tip_securitymachine").gameObject.activeSelf){
				transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = 
					transform.Find("secondplace").GetComponent<RectTransform>().anchoredPosition;
				transform.Find("tip_person").gameObject.SetActive(true);
				transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition,2f).SetLoops(-1);

				transform.Find("tips").gameObject.SetActive(false);
			}
		}else{
			transform.Find("tip_person").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the star for 1.5 s and then hides it, and is started from Update on a successful drop.
	/// </summary>
	IEnumerator showStar(){
		transform.Find("star").gameObject.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		transform.Find("star").gameObject.SetActive(false);
	}

	/// <summary>
	/// Needs only the ticket machine and security tips cleared, ignoring the ticket office tip. The
	/// walk starts from the marker's current position, and with the overlay inactive it just hides
	/// tip_person.
	/// </summary>
	public void showPersonTip(){
	if(transform.Find("tips").gameObject.activeSelf){
			if(!transform.Find("tips/tip_ticketmachine").gameObject.activeSelf && !transform.Find("tips/tip_securitymachine").gameObject.activeSelf){
				transform.Find("tip_person").GetComponent<RectTransform>().anchoredPosition = 
					transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
				transform.Find("tip_person").gameObject.SetActive(true);
				transform.Find("tip_person").GetComponent<RectTransform>().DOAnchorPos(transform.Find("train_door").GetComponent<RectTransform>().anchoredPosition,2f).SetLoops(-1);

				transform.Find("tips").gameObject.SetActive(false);
			}
		}else{
			transform.Find("tip_person").gameObject.SetActive(false);
		}
	}
}
