/*
 * Plays music, sound effects and voice clips through three AudioSource components found in Start
 * on child objects named Music, Sound and Voice. Awake publishes the static instance, but the
 * sources stay unassigned until Start has run, so callers must wait for it. Each play call loads
 * its clip from Resources by a folder prefix plus a name. Sound and voice calls do nothing while
 * their source is disabled, but the music calls play whatever its flag. The Sound source is
 * shared: PlayTrainSound makes it loop, and the other sound calls switch it back to single play.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    private AudioSource Music;
    private AudioSource Sound;
    private AudioSource Voice;

    public static AudioManager instance;

	/// <summary>
	/// Folder prefix for voice clips under Resources. SetVoiceLoadPath can change it, and it is
	/// read on each PlayVoice call.
	/// </summary>
	private string voicePath = "Audio/Chinese/";//语音路径为资源目录
	private string soundPath = "Audio/Sound/";
	private string ButtonPath = "Audio/Sound/Button/";
	/// <summary>
	/// Used only by PlayOtherSound, so names passed there are resolved under this subfolder instead
	/// of soundPath.
	/// </summary>
	private string OtherPath = "Audio/Sound/Other/";

	void Awake()
	{
		instance = this;
    
    }
	void Start () {
		Music=transform.Find ("Music").GetComponent<AudioSource>();
		Sound=transform.Find ("Sound").GetComponent<AudioSource>();
		Voice=transform.Find ("Voice").GetComponent<AudioSource>();
	}

	public void SetMusicIsOn(bool isOn)
	{
		Music.enabled=isOn;
	}

	public void SetSoundIsOn(bool isOn)
	{
		Sound.enabled=isOn;
	}

	public void SetVoiceIsOn(bool isOn)
	{
		Voice.enabled=isOn;
	}

	public void PlaySound(string soundname)//播放声效
	{
		if (Sound.enabled) {
			if (Sound.loop) {
				Sound.loop = false;//单次播放
			}
			//播放音乐
			Sound.clip = Resources.Load<AudioClip> (soundPath + soundname);
			Sound.Play ();

		}
	}

	/// <summary>
	/// Only the two names tested here change the path; any other value leaves the current voice
	/// folder unchanged.
	/// </summary>
	public void SetVoiceLoadPath(string countryname)
	{
		if (countryname == "English")
		{
			voicePath="Audio/English/";
		}
		else if (countryname == "ChineseSimplified")
		{
			voicePath="Audio/Chinese/";
		}
	}

	public void PlayVoice(string voicename)//播放语音
	{
		if (Voice.enabled) {
			Voice.clip=Resources.Load<AudioClip>(voicePath+voicename);
			Voice.Play();
		}
	}

	public void PlayBgMusic()//播放背景音乐
	{
		Music.clip = Resources.Load<AudioClip> (soundPath + "main_interface_music");
		Music.loop = true;
		Music.Play ();
	}

	public void PlayGameBgMusic()
	{
		Music.clip = Resources.Load<AudioClip> (soundPath + "game_interface_music");
		Music.loop = true;
		Music.Play ();
	}

	public void PlayMuseumBgMusic()
	{
		Music.clip = Resources.Load<AudioClip> (soundPath + "museum_interface_music");
		Music.loop = true;
		Music.Play ();
	}

	public void PlayChristmasBGMusic()
	{
		Music.clip = Resources.Load<AudioClip> (soundPath + "christmas_train_bgm");
		Music.loop = true;
		Music.Play ();
	}

	public void PlayButtonSound()
	{
		// The loop flag is cleared even when Sound is disabled, so a looping train sound will not
		// resume looping on the next enable.
		if (Sound.loop) {
			Sound.loop=false;
		}
		if(Sound.enabled)
		{
		Sound.clip=Resources.Load<AudioClip>(soundPath+"click_game");
		Sound.Play();
		}
	}

	public void PlayWrongButton()
	{
		if (Sound.enabled) {
			Sound.loop=false;
			Sound.clip=Resources.Load<AudioClip>(soundPath+"wrong");
			Sound.Play();}
	}

	public void PlayOtherSound(string filename)
	{
		if ( Sound.enabled) {
			Sound.loop=false;
			Sound.clip=Resources.Load<AudioClip>(OtherPath+filename);
			Sound.Play();
		}
	}

	/// <summary>
	/// The clip keeps looping until another sound call replaces it and turns looping off.
	/// </summary>
	public void PlayTrainSound(string soundname)
	{
		if (Sound.enabled) {
			if (Sound.loop==false) {
				Sound.loop=true;
			}
			//播放音乐
			Sound.clip = Resources.Load<AudioClip> (soundPath + soundname);
			Sound.Play ();

		}
	}

}
