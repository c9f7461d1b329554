/*
 * Holds the game's shared selection state in a scene singleton: the current transport demand,
 * required train, level number, shop type and first-play flag, each behind a plain setter and
 * getter. Per-level demand fields are looked up by string key such as "level3". The set…Demand
 * methods move them through a fixed cycle, and the Get…Demand methods read them back. ShowDemandAD
 * counts closings of the demand screen and asks ADManager for an interstitial on every second one.
 * All of this lives only in memory, so it resets whenever the component is created again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if more than one GameData wakes, the last one to run Awake becomes the
    /// instance.
    /// </summary>
    public static GameData instance;

    //人物需求的物品
    public enum PersonDemandType { bread, zoom, icecream, juice, toy, nonedemand }
    //待运输的物品
    public enum TransportDemandType { car, coal, food, fruit, horse, lion, milk, oil, panda, wood, nonedemand }
    //火车类型
    public enum TrainDemandType { bullet, cablecar, highspeedrailATB, highspeedrailBTA, maglevtrain, monorailtrain, subway, tram, underseatrain, nonedemand,ICEtrain,steamtrain}
    //商店类型
    public enum shopType { shopAll, farm, seasidetown, snowresort, alltrain }
    //当前游戏中需求的物品
    TrainDemandType currentTrainType = TrainDemandType.nonedemand;
    TransportDemandType currentDemand = TransportDemandType.nonedemand;
    //当前关卡
    int currentLevelNum = 0;

    TransportDemandType level1_transportdemand = TransportDemandType.horse;
    PersonDemandType level2_persondemand = PersonDemandType.zoom;

    PersonDemandType level3_persondemand = PersonDemandType.juice;
    TransportDemandType level3_transportdemand = TransportDemandType.milk;

    PersonDemandType level4_persondemand = PersonDemandType.juice;
    TransportDemandType level4_transportdemand = TransportDemandType.fruit;

    TransportDemandType level5_transportdemand = TransportDemandType.coal;

    /// <summary>
    /// Both of these start at the enum default, which is the first member: bread here and car for
    /// level2 transport. So the first setLevelPersonDemand("level1") gives zoom, and the first
    /// setLevelTransportDemand("level2") gives food.
    /// </summary>
    PersonDemandType level1_persondemand;
    TransportDemandType level2_transportdemand;

    shopType currentshopType;

    /// <summary>
    /// Starts true each session and changes only through SetisfirstgamePlay; it is not saved
    /// anywhere.
    /// </summary>
    private bool isfirstPlay = true;
    /// <summary>
    /// Counts demand-screen closings since the last ad; ShowDemandAD keeps it at 0 or 1.
    /// </summary>
    private int demandTime;
    private void Awake()
    {
        instance = this;
    }
    //设置当前关卡的转运物品需求
    public void SetTransportDemandType(TransportDemandType demand)
    {
        currentDemand = demand;
    }
    //获取当前关卡的转运物品需求
    public TransportDemandType GetTransportDemandType()
    {
        return currentDemand;
    }
    //设置当前需要的火车
    public void SetTrainDemandType(TrainDemandType demand)
    {
        currentTrainType = demand;
    }
    //获取当前需要的火车
    public TrainDemandType GetTrainDemandType()
    {
        return currentTrainType;
    }
    //设置当前关卡
    public void SetcurrentLevel(int levelNum)
    {
        currentLevelNum = levelNum;
    }
    //获取当前关卡
    public int GetcurrentLevel()
    {
        return currentLevelNum;
    }
    //设置是否是第一次游戏
    public void SetisfirstgamePlay(bool isfirst)
    {
        isfirstPlay = isfirst;
    }
    //获取是否是第一次游戏
    public bool GetisfirstPlay()
    {
        return isfirstPlay;
    }

    //设置每个关卡待运输的物品
    public void setLevelTransportDemand(string levelNum)
    {
        // Each call moves the named level one step along its cycle. For example, level1 goes
        // horse, lion, panda, then horse again, and level3 alternates milk and wood. A key other
        // than "level1" to "level5" changes nothing.
        switch (levelNum)
        {
            case "level1":
                if (level1_transportdemand == TransportDemandType.horse)
                {
                    level1_transportdemand = TransportDemandType.lion;
                }
                else if (level1_transportdemand == TransportDemandType.lion)
                {
                    level1_transportdemand = TransportDemandType.panda;
                }
                else
                {
                    // Any value other than horse or lion restarts the level1 cycle at horse.
                    level1_transportdemand = TransportDemandType.horse;
                }
                break;
            case "level2":
                if (level2_transportdemand == TransportDemandType.car)
                {
                    level2_transportdemand = TransportDemandType.food;
                }
                else
                {
                    level2_transportdemand = TransportDemandType.car;
                }
                break;
            case "level3":
                if (level3_transportdemand == TransportDemandType.milk)
                {
                    level3_transportdemand = TransportDemandType.wood;
                }
                else
                {
                    level3_transportdemand = TransportDemandType.milk;
                }
                break;
            case "level4":
                if (level4_transportdemand == TransportDemandType.fruit)
                {
                    level4_transportdemand = TransportDemandType.oil;
                }
                else
                {
                    level4_transportdemand = TransportDemandType.fruit;
                }
                break;
            case "level5":
                if (level5_transportdemand == TransportDemandType.coal)
                {
                    level5_transportdemand = TransportDemandType.wood;
                }
                else
                {
                    level5_transportdemand = TransportDemandType.coal;
                }
                break;
            default:
                break;
        }
    }
    //获取每个关卡待运输物品
    public TransportDemandType GetLevelTransportDemand(string levelNum)
    {
        // Keys outside "level1" to "level5", including null, fall through to nonedemand.
        switch (levelNum)
        {
            case "level1":
                return level1_transportdemand;
            case "level2":
                return level2_transportdemand;
            case "level3":
                return level3_transportdemand;
            case "level4":
                return level4_transportdemand;
            case "level5":
                return level5_transportdemand;
            default:
                break;
        }
        return TransportDemandType.nonedemand;
    }

    //设置每个关卡需要的人物物品
    public void setLevelPersonDemand(string levelNum)
    {
        // Uses the same stepping scheme for person demands, but only level1 to level4 have one.
        // "level5" is ignored here, and GetLevelPersonDemand returns nonedemand for it. Example:
        // level3 starts at juice, so the first call gives icecream and the second gives juice
        // again.
        switch (levelNum)
        {
            case "level1":
                if (level1_persondemand == PersonDemandType.bread)
                {
                    level1_persondemand = PersonDemandType.zoom;
                }
                else
                {
                    level1_persondemand = PersonDemandType.bread;
                }
                break;
            case "level2":
                if (level2_persondemand == PersonDemandType.bread)
                {
                    level2_persondemand = PersonDemandType.zoom;
                }
                else
                {
                    level2_persondemand = PersonDemandType.bread;
                }
                break;
            case "level3":
                if (level3_persondemand == PersonDemandType.icecream)
                {
                    level3_persondemand = PersonDemandType.juice;
                }
                else
                {
                    level3_persondemand = PersonDemandType.icecream;
                }
                break;
            case "level4":
                if (level4_persondemand == PersonDemandType.juice)
                {
                    level4_persondemand = PersonDemandType.toy;
                }
                else
                {
                    level4_persondemand = PersonDemandType.juice;
                }
                break;
            default:
                break;
        }
    }
    //获取每个关卡待需要的物品
    public PersonDemandType GetLevelPersonDemand(string levelNum)
    {
        switch (levelNum)
        {
            case "level1":
                return level1_persondemand;
            case "level2":
                return level2_persondemand;
            case "level3":
                return level3_persondemand;
            case "level4":
                return level4_persondemand;
            default:
                break;
        }
        return PersonDemandType.nonedemand;
    }
    //设置商店类别
    public void SetShopType(shopType currenttype)
    {
        currentshopType = currenttype;
    }
    //获取商店类别
    public shopType GetCurrentshopType()
    {
        return currentshopType;
    }
    //显示物品需求后关闭界面时显示广告
    public void ShowDemandAD()
    {
        // Traced from 0: the first close raises the counter to 1 and shows nothing. The second
        // close resets it to 0 and shows the interstitial, so every second close shows an ad.
        if (demandTime < 1)
        {
            demandTime ++;
        }
        else
        {
            demandTime = 0;
            ADManager.instance.ShowInterstitialVideoAd("categorypage");
        }
        
    }



}
