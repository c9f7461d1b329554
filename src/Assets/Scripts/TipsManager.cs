/*
 * Gives one-shot tutorial hints. Each public getter names one hint and returns true only the first
 * time it is ever asked, recording that in PlayerPrefs under Tips_ plus the hint name, so the
 * record survives restarts. Asking marks the hint as shown, so a caller should ask only when it
 * will actually display the hint. isShowTips is a separate switch that starts true.
 */
using UnityEngine;

public class TipsManager : MonoBehaviour
{
	public static TipsManager instance;

	//新手提示是否打开
	private bool isShowTips = true;
	//每个提示在PlayerPrefs中的键前缀，值为1表示已显示过
	private string tipKeyHead = "Tips_";

	void Awake()
	{
		instance = this;
	}

	//是否显示新手提示
	public bool GetisShowTips()
	{
		return isShowTips;
	}

	//提示只显示一次：第一次返回true并记为已显示，以后返回false
	private bool GetTipOnce(string tipname)
	{
		// A missing key or 0 means the hint is not yet shown. For example, the first
		// Getlevel1fuelgame() finds Tips_level1fuelgame at 0, stores 1 and returns true, and every
		// later call returns false.
		if (PlayerPrefs.GetInt(tipKeyHead + tipname, 0) == 0)
		{
			PlayerPrefs.SetInt(tipKeyHead + tipname, 1);
			// Saved at once, so the flag is kept even if the app stops before PlayerPrefs is next
			// written.
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	//地图拖动提示
	public bool GetmainTip()
	{
		return GetTipOnce("mainTip");
	}

	//驾驶游戏
	public bool Getlevel1drivegame()
	{
		return GetTipOnce("level1drivegame");
	}

	public bool Getlevel2drivegame()
	{
		return GetTipOnce("level2drivegame");
	}

	//运输游戏
	public bool Getlevel1Transportgame()
	{
		return GetTipOnce("level1Transportgame");
	}

	public bool Getlevel2Transportgame()
	{
		return GetTipOnce("level2Transportgame");
	}

	//车站游戏
	public bool Getlevel1Ticketgame()
	{
		return GetTipOnce("level1Ticketgame");
	}

	public bool Getlevel2Ticketgame()
	{
		return GetTipOnce("level2Ticketgame");
	}

	public bool Getlevel3Ticketgame()
	{
		return GetTipOnce("level3Ticketgame");
	}

	public bool Getlevel4Ticketgame()
	{
		return GetTipOnce("level4Ticketgame");
	}

	public bool Getlevel5Ticketgame()
	{
		return GetTipOnce("level5Ticketgame");
	}

	//拼装游戏
	public bool Getlevel1puzzlegame()
	{
		return GetTipOnce("level1puzzlegame");
	}

	public bool Getlevel2puzzlegame()
	{
		return GetTipOnce("level2puzzlegame");
	}

	public bool Getlevel3puzzlegame()
	{
		return GetTipOnce("level3puzzlegame");
	}

	public bool Getlevel4puzzlegame()
	{
		return GetTipOnce("level4puzzlegame");
	}

	public bool Getlevel5puzzlegame()
	{
		return GetTipOnce("level5puzzlegame");
	}

	//乘客上车游戏
	public bool Getlevel1traingame()
	{
		return GetTipOnce("level1traingame");
	}

	public bool Getlevel2traingame()
	{
		return GetTipOnce("level2traingame");
	}

	//轨道拼图游戏
	public bool Getlevel1trackgame()
	{
		return GetTipOnce("level1trackgame");
	}

	public bool Getlevel2trackgame()
	{
		return GetTipOnce("level2trackgame");
	}

	//售票机
	public bool Getlevel1ticketmachine()
	{
		return GetTipOnce("level1ticketmachine");
	}

	public bool Getlevel2ticketmachine()
	{
		return GetTipOnce("level2ticketmachine");
	}

	//售票处（调用处拼写为tickeoffice）
	public bool Getlevel1tickeoffice()
	{
		return GetTipOnce("level1tickeoffice");
	}

	public bool Getlevel2tickeoffice()
	{
		return GetTipOnce("level2tickeoffice");
	}

	//安检机
	public bool Getlevel1securitymachine()
	{
		return GetTipOnce("level1securitymachine");
	}

	public bool Getlevel2securitymachine()
	{
		return GetTipOnce("level2securitymachine");
	}

	//加油游戏
	public bool Getlevel1fuelgame()
	{
		return GetTipOnce("level1fuelgame");
	}

	public bool Getlevel2fuelgame()
	{
		return GetTipOnce("level2fuelgame");
	}

	//加煤游戏
	public bool Getlevel1coalgame()
	{
		return GetTipOnce("level1coalgame");
	}

	public bool Getlevel2coalgame()
	{
		return GetTipOnce("level2coalgame");
	}
}
