/*
 * Runs the settings panel. Awake stores the component in instance, and Start hides the panel
 * unless normalSetting or KeepEyeSetting has already opened it, then wires the close, music,
 * sound, voice and eye-care buttons. Each toggle flips its flag, passes it to AudioManager (or
 * GameManager for eye care), then RefreshSetting redraws every "on" marker from the current flags.
 * Closing hides the panel and moves it back under GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

//游戏设置面板，挂在GameManager的子物体GameSetting上
public class GameSettingCon : MonoBehaviour
{
	public static GameSettingCon instance;

	//普通设置：音乐、音效、语音
	private bool isMusicOn = true;
	private bool isSoundOn = true;
	private bool isVoiceOn = true;

	//Start之前已被打开时不隐藏
	private bool isOpened;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Without this check, a page opened before Start ran would be hidden again as soon as
		// Start runs.
		if (!isOpened)
		{
			gameObject.SetActive(false);
		}

		transform.Find("btn_close").GetComponent<Button>().onClick.AddListener(() =>
		{
			AudioManager.instance.PlayButtonSound();
			CloseSetting();
		});

		//音乐开关
		transform.Find("normal/btn_music").GetComponent<Button>().onClick.AddListener(() =>
		{
			AudioManager.instance.PlayButtonSound();
			isMusicOn = !isMusicOn;
			AudioManager.instance.SetMusicIsOn(isMusicOn);
			RefreshSetting();
		});

		//音效开关
		transform.Find("normal/btn_sound").GetComponent<Button>().onClick.AddListener(() =>
		{
			AudioManager.instance.PlayButtonSound();
			isSoundOn = !isSoundOn;
			AudioManager.instance.SetSoundIsOn(isSoundOn);
			RefreshSetting();
		});

		//语音开关
		transform.Find("normal/btn_voice").GetComponent<Button>().onClick.AddListener(() =>
		{
			AudioManager.instance.PlayButtonSound();
			isVoiceOn = !isVoiceOn;
			AudioManager.instance.SetVoiceIsOn(isVoiceOn);
			RefreshSetting();
		});

		//护眼模式开关
		transform.Find("keepeye/btn_keepeye").GetComponent<Button>().onClick.AddListener(() =>
		{
			AudioManager.instance.PlayButtonSound();
			// The eye-care state is kept only in GameManager, so each click reads it there and
			// flips it, unlike the three sound flags kept in this class.
			bool isopen = !GameManager.instance.GetisOpenKeepEyeMode();
			GameManager.instance.OpenKeepEyeModel(isopen);
			if (!isopen)
			{
				//关闭护眼模式后不再需要休息页面
				GameObject relaxpage = GameObject.Find("Canvas/RelaxPage");
				// The relax page may not exist, so it is destroyed only when Find returns an
				// object.
				if (relaxpage)
				{
					Destroy(relaxpage);
				}
			}
			RefreshSetting();
		});
	}

	//显示普通设置页面
	public void normalSetting()
	{
		isOpened = true;
		transform.Find("normal").gameObject.SetActive(true);
		transform.Find("keepeye").gameObject.SetActive(false);
		RefreshSetting();
	}

	//显示护眼设置页面
	public void KeepEyeSetting()
	{
		isOpened = true;
		transform.Find("normal").gameObject.SetActive(false);
		transform.Find("keepeye").gameObject.SetActive(true);
		RefreshSetting();
	}

	//刷新开关状态
	private void RefreshSetting()
	{
		transform.Find("normal/btn_music/on").gameObject.SetActive(isMusicOn);
		transform.Find("normal/btn_sound/on").gameObject.SetActive(isSoundOn);
		transform.Find("normal/btn_voice/on").gameObject.SetActive(isVoiceOn);
		// This marker follows GameManager's flag, so it also shows changes made outside this
		// panel.
		transform.Find("keepeye/btn_keepeye/on").gameObject.SetActive(GameManager.instance.GetisOpenKeepEyeMode());
	}

	//关闭：放回GameManager下并隐藏
	private void CloseSetting()
	{
		isOpened = false;
		transform.SetParent(GameManager.instance.gameObject.transform);
		gameObject.SetActive(false);
	}
}
