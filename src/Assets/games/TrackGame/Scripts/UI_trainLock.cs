/*
 * Shows this lock object only while IapManager reports that the all-train purchase has not been
 * made. Awake publishes the component as the static instance, and LockBtnClick opens the train
 * shop on Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_trainLock : MonoBehaviour {
	public static UI_trainLock instance;
	void Awake () {
		instance = this;
	}
	void Start () {
		if (!IapManager.instance.isBuyAllTrain())
			gameObject.SetActive (true);
		else
			gameObject.SetActive (false);
	}
	public void LockBtnClick(Button button){
		AudioManager.instance.PlayButtonSound ();
		UIManager.instance.ShowTrainShop (GameObject.Find ("Canvas").transform);
	}

	/// <summary>
	/// Repeats Start's check so callers can hide the lock after a purchase.
	/// </summary>
	public void ReFreshLock(){
		if (!IapManager.instance.isBuyAllTrain())
			gameObject.SetActive (true);
		else
			gameObject.SetActive (false);
	}
}
