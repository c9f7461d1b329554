/*
 * Drives a promotion button and a scrolling panel of game cards. Start builds one card per Allgame
 * value from a prefab and resource sprites. It lays the content out horizontally in landscape or
 * vertically in portrait, and hooks each card to open that game's AllmoreURL entry, behind a
 * parental gate when isConfirm is set. Update swaps the button's logo every three seconds with a
 * flip tween. The gate callbacks open the stored moreUrl, then unsubscribe and destroy the gate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UI_morebtn : MonoBehaviour {
    /// <summary>
    /// Index of the Allgame logo shown on btn_more; Update cycles it through 0 to 16, one step per
    /// period.
    /// </summary>
    private int currentBgNum = 1;
    private string btnbgPath = "Texture/more/logo/";
    /// <summary>
    /// Seconds accumulated toward the next logo swap.
    /// </summary>
    private float timer = 0.0f;


    /// <summary>
    /// The card whose enum index plus one equals this value (railTransit, index 5) closes the panel
    /// instead of opening a link.
    /// </summary>
    private int currentGameNum = 6;
    private string bgPath = "Texture/more/bg/";
    private string PrefabPath = "GamePrefab/more/cell";

    /// <summary>
    /// Most recently shown gate; both callbacks unsubscribe from and destroy this one.
    /// </summary>
    protected ParentalGate parentalGate;

    /// <summary>
    /// Used only to size the scroll content; the card loop takes its count from the enum, which has
    /// 17 values.
    /// </summary>
    private int totalNum = 17;
    /// <summary>
    /// Link stashed when the gate is shown, opened later by OnParentAgree.
    /// </summary>
    private string moreUrl;

    /// <summary>
    /// Each value's name serves as the sprite file name under both texture paths, the card object
    /// name, the localization key and the AllmoreURL key; declaration order fixes card order and
    /// the indexes used by Update and currentGameNum.
    /// </summary>
    private enum Allgame
    {
        kidsword,
        animalsounds,
        electric,
        designTrains,
        spaceExploration,
        railTransit,
        bodysystem,
        girlBody,
        boyBody,
        worldMap,
        cardGame,
        kidsABC,
        dinosaurGame,
        designTrainsLite ,
        spaceGameLite ,
        kidsABCLite ,
        learningGame,

    }

    Transform currentContent;


    /// <summary>
    /// When true, card taps go through the parental gate instead of opening the link directly.
    /// </summary>
    public bool isConfirm = false;
    /// <summary>
    /// Keyed by enum names, with an entry for each of the 17 Allgame values, so the lookups in the
    /// card listeners find one.
    /// </summary>
    private Dictionary<string, string> AllmoreURL = new Dictionary<string, string>()
    {
        {Allgame.kidsword.ToString(),"https://itunes.apple.com/cn/app/id1450602959?mt=8"},
        {Allgame.animalsounds.ToString(),"https://itunes.apple.com/cn/app/id1450605419?mt=8"},
        {Allgame.electric.ToString(),"https://itunes.apple.com/cn/app/id1456242514?mt=8"},
        {Allgame.designTrains.ToString(),"https://itunes.apple.com/cn/app/id1449960629?mt=8"},
        {Allgame.spaceExploration.ToString(),"https://itunes.apple.com/cn/app/id1447803150?mt=8"},
        {Allgame.railTransit.ToString(),"https://itunes.apple.com/cn/app/id1443692873?mt=8"},
        {Allgame.bodysystem.ToString(),"https://itunes.apple.com/cn/app/id1444384087?mt=8"},
        {Allgame.girlBody.ToString(),"https://itunes.apple.com/cn/app/id1437710911?mt=8"},
        {Allgame.boyBody.ToString(),"https://itunes.apple.com/cn/app/id1443692865?mt=8"},
        {Allgame.worldMap.ToString(),"https://itunes.apple.com/cn/app/id1438397092?mt=8"},
        {Allgame.cardGame.ToString(),"https://itunes.apple.com/cn/app/id1450611725?mt=8"},
        {Allgame.kidsABC.ToString(),"https://itunes.apple.com/cn/app/id1450612290"},
        {Allgame.dinosaurGame.ToString(),"https://itunes.apple.com/cn/app/id1454225743"},
        {Allgame.designTrainsLite.ToString(),"https://itunes.apple.com/cn/app/id1450352213?mt=8"},
        {Allgame.spaceGameLite.ToString(),"https://itunes.apple.com/cn/app/id1449215320?mt=8"},
        {Allgame.kidsABCLite.ToString(),"https://itunes.apple.com/cn/app/id1453376045?mt=8"},
        {Allgame.learningGame.ToString(),"https://itunes.apple.com/cn/app/id1461441977?mt=8"},
       

    };

    void Start()
    {
        // Landscape sizes the horizontal content for totalNum/2+1 columns of 480: with 17 that is
        // 9 columns, 4320 wide, and the anchored x of 2160 is half of that.
        if (Screen.width > Screen.height)
        {
            currentContent = transform.Find("more/Rect/Content_h");
            currentContent.GetComponent<RectTransform>().sizeDelta = new Vector2(480*(totalNum/2+1), 819);
            currentContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(480 * (totalNum / 2 + 1)/2, -26);
            transform.Find("more/Rect").GetComponent<ScrollRect>().horizontal = true;
        }
        else
        {
            // Portrait mirrors this on the vertical axis: 9 rows of 400 give content 3600 high,
            // anchored at y -1800.
            currentContent = transform.Find("more/Rect/Content_v");
            currentContent.GetComponent<RectTransform>().sizeDelta = new Vector2(984, 400*(totalNum/2 +1));
            currentContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(59, -400 * (totalNum/2 +1)/2);
            transform.Find("more/Rect").GetComponent<ScrollRect>().vertical = true;
        }

        // Only the axis matching the orientation was enabled above; the chosen content is then
        // bound to the ScrollRect.
        transform.Find("more/Rect").GetComponent<ScrollRect>().content = currentContent.GetComponent<RectTransform>();
        Font mFont;
        // Both Chinese variants share one font and string table; every other language uses the
        // English ones.
        if(LanguageManager.instance.GetLanguageName()=="ChineseSimplified" || 
           LanguageManager.instance.GetLanguageName() == "ChineseTraditional")
        {
            mFont = Resources.Load("Font/ChineseSimplified") as Font;
        }else
        {
            mFont = Resources.Load("Font/English") as Font;
        }

        // foreach gives each iteration its own tempkey, so each card's listener captures its own
        // game.
        foreach (Allgame tempkey in Allgame.GetValues(typeof(Allgame)))
        {
            GameObject g = Resources.Load(PrefabPath) as GameObject;
            g = GameObject.Instantiate(g);
            // SetParent keeps world position by default, which can alter scale, so the local scale
            // is reset to 1 afterwards.
            g.transform.SetParent(currentContent);
            g.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            g.transform.Find("bg_game").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath+tempkey.ToString());
            g.transform.Find("bg_icon").GetComponent<Image>().sprite = Resources.Load<Sprite>(btnbgPath+tempkey.ToString());
            g.transform.Find("bg_download/txt_download").GetComponent<Text>().font = mFont;
            g.transform.Find("txt_info").GetComponent<Text>().font = mFont;
            g.name = tempkey.ToString();
            if (LanguageManager.instance.GetLanguageName() == "ChineseSimplified" ||
           LanguageManager.instance.GetLanguageName() == "ChineseTraditional")
            {
                g.transform.Find("txt_info").GetComponent<Text>().text = LanguageManager.instance.GetChineseStr(tempkey.ToString());
                g.transform.Find("bg_download/txt_download").GetComponent<Text>().text = LanguageManager.instance.GetChineseStr("download");
            }
            else
            {
                g.transform.Find("txt_info").GetComponent<Text>().text = LanguageManager.instance.GetEnglishStr(tempkey.ToString());
                g.transform.Find("bg_download/txt_download").GetComponent<Text>().text = LanguageManager.instance.GetEnglishStr("download");
            }
            g.transform.Find("btn_more").GetComponent<Button>().onClick.AddListener(() =>
            {
                if((int)tempkey + 1 == currentGameNum)
                {
                    backMore();
                }else
                {
                    if (isConfirm)
                    {
                        // Handlers are attached to the new gate and the link is remembered for
                        // OnParentAgree.
                        parentalGate = UIManager.instance.ShowParentalGate(GameObject.Find("Canvas").transform);
                        parentalGate.onParentAgree += OnParentAgree;
                        parentalGate.onParentNotAgree += OnParentNotAgree;
                        moreUrl = AllmoreURL[tempkey.ToString()];
                    }else
                    {
                        OpenWebPage.instance.OpenPage(AllmoreURL[tempkey.ToString()]);
                    }
                    
                }
               
            });
        }
        transform.Find("btn_more").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            transform.Find("more").gameObject.SetActive(true);
        });
        transform.Find("more/btn_quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            backMore();
        });
    }

    void Update()
    {
        if(timer < 3.0f)
        {
            timer += Time.deltaTime;

        }else
        {
            timer = 0;
            // Wraps after 16, the last Allgame index, back to 0; starting from 1 the sequence runs
            // 2, 3, up to 16, then 0, 1.
            if(currentBgNum == 16)
            {
                currentBgNum = 0;
            }else
            {
                currentBgNum++;
            }
           
            // The sprite name comes from casting the index to Allgame; the button is turned
            // edge-on at 90 degrees and then tweened flat over 0.5 seconds.
            transform.Find("btn_more").GetComponent<Image>().sprite = Resources.Load<Sprite>(btnbgPath + ((Allgame)currentBgNum).ToString());
            transform.Find("btn_more").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 90, 0);
            transform.Find("btn_more").GetComponent<RectTransform>().DORotateQuaternion(Quaternion.Euler(0, 0, 0), 0.5f);
        }
        
    }

    /// <summary>
    /// Only hides the panel; the cards stay built for the next opening.
    /// </summary>
    private void backMore()
    {
        transform.Find("more").gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the stashed link, then detaches both handlers before destroying the gate.
    /// </summary>
    private void OnParentAgree()
    {
        OpenWebPage.instance.OpenPage(moreUrl);
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }

    /// <summary>
    /// Declining tears the gate down the same way, with no link opened.
    /// </summary>
    private void OnParentNotAgree()
    {
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }
}
