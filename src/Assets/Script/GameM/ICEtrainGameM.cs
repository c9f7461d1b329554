/*
 * A drag-and-drop refuelling minigame. Pressing on a nozzle tagged "traingame" hides that nozzle
 * and shows a "target" copy of it, which follows the pointer while the button is held. On release,
 * the game ends if the copy is close enough to the "cover" position. A win runs a chain of tweens
 * (cover fade, progress fill, background fade), then destroys this object and calls SetDetectRay
 * on the sibling "icetrain". A miss puts the picked nozzle back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class ICEtrainGameM : MonoBehaviour {

	//游戏是否结束
	bool GameisEnd = false;
	Vector2 targetPos = Vector2.zero;
	Vector2 finaltarget = Vector2.zero;
	public int distanceThreshold=300;
	string currentTarget=string.Empty;
	void Start () {
		// The cover's anchored position is captured once and serves as the goal that every release
		// is measured against.
		targetPos = transform.Find ("cover").GetComponent<RectTransform> ().anchoredPosition;
		if (TipsManager.instance.GetisShowTips ()) {
			if (TipsManager.instance.Getlevel1fuelgame ()) {
				transform.Find ("tip").gameObject.SetActive(true);
				// The hint slides to x=375 over 1.5s and loops forever (-1), restarting from its
				// start position on each loop.
				transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPosX(375, 1.5f, false).SetLoops(-1).SetEase(Ease.Linear);
			} else if (TipsManager.instance.Getlevel2fuelgame ()) {
				transform.Find ("tip").gameObject.SetActive(true);
				transform.Find ("tip").GetComponent<RectTransform>().DOAnchorPosX(375, 1.5f, false).SetLoops(-1).SetEase(Ease.Linear);
			}
		}
	}
	

	void Update () {
		if (!GameisEnd) {
			if (Input.GetMouseButton (0)) 
			{

				// Any press hides the hint for good, because nothing turns it back on.
				transform.Find ("tip").gameObject.SetActive (false);
				if (transform.Find ("target").gameObject.activeSelf) {
				transform.Find ("target").transform.position=Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// The copy is shifted 320 units below the pointer in anchored space, and the
					// release check adds the 320 back. For example, a pointer at anchored
					// (100,200) puts the copy at (100,-120), yet the check still tests (100,200).
					finaltarget=transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition;
					transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition3D=new Vector3(finaltarget.x,finaltarget.y-320,0);
				} else {
					// A raycast with a zero direction works as a point test at the pointer.
					RaycastHit2D hit=Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);
					if (hit.collider!=null&&hit.collider.gameObject.tag=="traingame") {
						// The picked nozzle is hidden while the copy takes its sprite and size,
						// and currentTarget records which nozzle to restore on a miss.
						hit.collider.gameObject.SetActive(false);
						transform.Find ("target").position=hit.collider.transform.position;
						if(hit.collider.gameObject.name=="refuel_red"){
							transform.Find ("target").GetComponent<Image> ().sprite = hit.collider.gameObject.GetComponent<Image> ().sprite;
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform> ().sizeDelta;
							transform.Find ("target").gameObject.SetActive (true);
							currentTarget="red";
						}else if(hit.collider.gameObject.name=="refuel_green"){
							transform.Find ("target").GetComponent<Image> ().sprite = hit.collider.gameObject.GetComponent<Image> ().sprite;
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform> ().sizeDelta;
							transform.Find ("target").gameObject.SetActive (true);
							currentTarget="green";
						}else if(hit.collider.gameObject.name=="refuel_blue"){
							transform.Find ("target").GetComponent<Image> ().sprite = hit.collider.gameObject.GetComponent<Image> ().sprite;
							transform.Find ("target").GetComponent<RectTransform> ().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform> ().sizeDelta;
							transform.Find ("target").gameObject.SetActive (true);
							currentTarget="blue";
						}
					}
				}
			}


			if (Input.GetMouseButtonUp (0)) 
			{
				//如果收油枪手在有效距离内
				if(Vector2.Distance(transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition+new Vector2(0,320),targetPos)<distanceThreshold){
					// Setting this flag stops all later input handling, so the tween chain runs
					// only once.
					GameisEnd=true;
					//播放音效
					AudioManager.instance.PlaySound("correct_prompt");
					transform.Find ("target").GetComponent<RectTransform> ().anchoredPosition=new Vector2(341,-470);
					transform.Find ("cover").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete(()=>{//显示没有红线的图标
						AudioManager.instance.PlaySound("gasoline_sound");
						transform.Find ("progress/bar").GetComponent<Image> ().DOFillAmount (1, 5f).OnComplete(()=>{//使用进度条
							transform.Find ("star_blue").gameObject.SetActive(true);
							transform.Find ("bg").GetComponent<Image> ().DOFade (1f, 3f).OnComplete(()=>{
								Camera.main.orthographic=false;
								gameObject.SetActive(false);
								Destroy(gameObject);
								// Destroy is deferred to the end of the frame, so transform.parent
								// still resolves here.
								transform.parent.transform.Find("icetrain").GetComponent<ICEtrainM>().SetDetectRay();
							});
						});
					});
				}else{
					// If currentTarget is still empty, no nozzle matches and none is restored.
					transform.Find ("target").gameObject.SetActive (false);
					//将原来油枪复位
					if(currentTarget=="red"){
						transform.Find ("gas/refuel_red").gameObject.SetActive (true);
					}else if(currentTarget=="green"){
						transform.Find ("gas/refuel_green").gameObject.SetActive (true);
					}else if(currentTarget=="blue"){
						transform.Find ("gas/refuel_blue").gameObject.SetActive (true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the animation and a native ad centred at half the screen size for the given number of
	/// seconds, then hides the ad and loads the Main scene.
	/// </summary>
	IEnumerator ShowKolaAnimation(float time){
		transform.Find ("kolaAnimation").gameObject.SetActive (true);
		ADManager.instance.ShowNativeAd2 ("levelup", new Rect (Screen.width/4f, Screen.height/4f, Screen.width/2f, Screen.height/2f));
		yield return new WaitForSeconds(time);
		ADManager.instance.HideNativeAd ();
		SceneManager.LoadScene ("Main");
	}
}
