/*
 * Sets up a page with a settings button and a time label. Start localizes the button text, font
 * and Arabic mirroring, then wires the button to move the shared GameSettingCon panel onto Canvas,
 * stretch it, call KeepEyeSetting and show it. SetTime writes a time given in seconds as
 * minutes:seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_relaxpage : MonoBehaviour {
	private LitJson.JsonData UIjsondata;
	void Start () {
		UIjsondata = LanguageManager.instance.GetUILanguage ();
		if (LanguageManager.instance.GetisArabic()) {
			transform.Find ("btn_setting/txt_setting").GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0f, 180f, 0);	
		} else {
			transform.Find ("btn_setting/txt_setting").GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0f, 0f, 0);	
		}
		this.transform.Find ("btn_setting/txt_setting").GetComponent<Text>().font = LanguageManager.instance.GetFont ();
		transform.Find ("btn_setting/txt_setting").GetComponent<Text> ().text = UIjsondata["Close Now"].ToString();
		transform.Find ("btn_setting").GetComponent<Button> ().onClick.AddListener (delegate() {
			AudioManager.instance.PlayButtonSound();
			// An active panel is first parked under GameManager; an inactive one is activated
			// through GameManager's "GameSetting" child. Either way it is then moved to Canvas
			// below.
			if(GameSettingCon.instance.gameObject.activeSelf){
				GameSettingCon.instance.gameObject.transform.SetParent(GameManager.instance.gameObject.transform);
			}else{
				GameManager.instance.gameObject.transform.Find("GameSetting").gameObject.SetActive(true);
			}
			GameSettingCon.instance.gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
			// Scale and offsets are reset after reparenting so the panel fills Canvas.
			GameSettingCon.instance.gameObject.transform.localScale =new Vector3(1f,1f,1f);
			GameSettingCon.instance.gameObject.GetComponent <RectTransform> ().offsetMax =Vector2.zero;
			GameSettingCon.instance.gameObject.GetComponent <RectTransform> ().offsetMin =Vector2.zero;
			GameSettingCon.instance.KeepEyeSetting();
			GameSettingCon.instance.gameObject.SetActive(true);
		
		});
	}
	public void SetTime(float time){
		transform.Find ("bg_time/txt_time").GetComponent<Text> ().text = TransformTimeStyle (time);
	}
	/// <summary>
	/// Truncates to whole seconds and pads seconds to two digits, e.g. 125.7 becomes 2:05 and 600
	/// becomes 10:00.
	/// </summary>
	private string TransformTimeStyle(float timef){
		int minutes=(int)timef / 60;
		int seconds=(int)timef % 60;
		if (seconds < 10)
			return minutes + ":0" + seconds;
		else
			return minutes + ":" + seconds;

	}
}
