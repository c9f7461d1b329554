/*
 * Answers whether a train or a map area is unlocked. Every train name gives the same answer,
 * IapManager.isBuyAllTrain. seasidetown and snowresort ask isBuySeaside and isBuySnow, farm reads
 * the PlayerPrefs flag Evalute, and any other area name is locked. The class also records which
 * train or area a lock panel was opened for.
 */
using UnityEngine;

//UI_alltrainLock 中有 using NBM;
namespace NBM
{
}

public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;

	//当前锁定面板对应的火车
	private string currentunlockTrain = string.Empty;
	//当前锁定面板对应的地区
	private string currentunlockPlace = string.Empty;

	void Awake()
	{
		instance = this;
	}

	//火车是否已解锁：调用者问到的火车(car1~car3、monorailtrain、cablecar、tram、underseatrain、bullet)都在"所有火车"里，购买后解锁
	public bool isTrainunLock(string trainname)
	{
		return IapManager.instance.isBuyAllTrain();
	}

	//记录当前锁定面板对应的火车
	public void SetCurrentunlockTrain(string trainname)
	{
		currentunlockTrain = trainname;
	}

	//地区是否已解锁
	public bool isPlaceunLock(string placename)
	{
		switch (placename)
		{
			case "seasidetown":
				return IapManager.instance.isBuySeaside();
			case "snowresort":
				return IapManager.instance.isBuySnow();
			case "farm":
				//农场没有商品，评价游戏后解锁
				return PlayerPrefs.GetInt("Evalute", 0) == 1;
			default:
				break;
		}
		return false;
	}

	//记录当前锁定面板对应的地区
	public void SetCurrentunlockPlace(string placename)
	{
		currentunlockPlace = placename;
	}
}
