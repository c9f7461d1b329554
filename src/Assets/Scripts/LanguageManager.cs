/*
 * Picks the UI language from Application.systemLanguage in Awake: ChineseSimplified,
 * ChineseTraditional or Arabic, and English for anything else. It loads that language's strings
 * from the Language/<name> text asset in Resources and looks them up by key; a missing file or key
 * gives back the key itself. Start sets AudioManager's voice path to Chinese or English, and
 * GetFont loads one of two fonts on first use.
 */
using UnityEngine;
using LitJson;

public class LanguageManager : MonoBehaviour
{
	public static LanguageManager instance;

	private string languagePath = "Language/";//语言文件在资源目录
	private string fontPath = "Font/";

	//当前语言：ChineseSimplified、ChineseTraditional、English、Arabic
	private string languageName = "English";

	private JsonData UIjsondata;
	private JsonData Chinesejsondata;
	private JsonData Englishjsondata;
	private Font currentFont;

	void Awake()
	{
		instance = this;
		SetLanguage();
	}

	void Start()
	{
		//语音跟随语言
		if (AudioManager.instance != null)
		{
			if (isChinese())
			{
				AudioManager.instance.SetVoiceLoadPath("ChineseSimplified");
			}
			else
			{
				AudioManager.instance.SetVoiceLoadPath("English");
			}
		}
	}

	//根据系统语言选择语言，没有该语言文件时用英语
	private void SetLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.ChineseSimplified:
				languageName = "ChineseSimplified";
				break;
			case SystemLanguage.ChineseTraditional:
				languageName = "ChineseTraditional";
				break;
			case SystemLanguage.Arabic:
				languageName = "Arabic";
				break;
			default:
				languageName = "English";
				break;
		}

		UIjsondata = LoadLanguage(languageName);
		// If Language/<name> is not found, English is used instead. If English is missing too,
		// UIjsondata stays null, GetUILanguage repeats this whole choice on every call, and every
		// string comes back as its key.
		if (UIjsondata == null)
		{
			languageName = "English";
			UIjsondata = LoadLanguage(languageName);
		}
		// Cleared so that GetFont loads the font again for the language just chosen.
		currentFont = null;
	}

	//读取语言文件 Language/<name>.json
	private JsonData LoadLanguage(string name)
	{
		TextAsset text = Resources.Load<TextAsset>(languagePath + name);
		if (text == null)
		{
			return null;
		}
		return JsonMapper.ToObject(text.text);
	}

	private bool isChinese()
	{
		return languageName == "ChineseSimplified" || languageName == "ChineseTraditional";
	}

	//取文字，没有这个键时返回键本身
	private string GetStr(JsonData jsondata, string key)
	{
		if (jsondata == null)
		{
			return key;
		}
		// Any exception from the indexer or from ToString, such as one for a key the table lacks,
		// is caught. For example, GetTargetStr("Play") with no "Play" entry returns "Play".
		try
		{
			return jsondata[key].ToString();
		}
		catch (System.Exception)
		{
			return key;
		}
	}

	//获取当前语言名
	public string GetLanguageName()
	{
		return languageName;
	}

	//是否为阿拉伯语（文字需要镜像）
	public bool GetisArabic()
	{
		return languageName == "Arabic";
	}

	//获取当前语言的字体
	public Font GetFont()
	{
		if (currentFont == null)
		{
			// Both Chinese variants use the ChineseSimplified font, and Arabic uses the English
			// one. For example, ChineseTraditional loads Font/ChineseSimplified.
			if (isChinese())
			{
				currentFont = Resources.Load<Font>(fontPath + "ChineseSimplified");
			}
			else
			{
				currentFont = Resources.Load<Font>(fontPath + "English");
			}
		}
		return currentFont;
	}

	//获取当前语言的界面文字
	public JsonData GetUILanguage()
	{
		if (UIjsondata == null)
		{
			SetLanguage();
		}
		return UIjsondata;
	}

	//获取当前语言的文字
	public string GetTargetStr(string key)
	{
		return GetStr(GetUILanguage(), key);
	}

	//获取中文文字
	public string GetChineseStr(string key)
	{
		// Loaded on first use. If the file is missing, this stays null, each call tries again, and
		// the key is returned.
		if (Chinesejsondata == null)
		{
			Chinesejsondata = LoadLanguage("ChineseSimplified");
		}
		return GetStr(Chinesejsondata, key);
	}

	//获取英文文字
	public string GetEnglishStr(string key)
	{
		if (Englishjsondata == null)
		{
			Englishjsondata = LoadLanguage("English");
		}
		return GetStr(Englishjsondata, key);
	}
}
