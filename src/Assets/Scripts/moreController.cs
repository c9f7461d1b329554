/*
 * Builds the more-games panel in Start. It reads a JSON list from the persistent-data text file
 * when moreInfo reports a finished update or the file already exists, and from a bundled Resources
 * text asset otherwise. It then creates one cell prefab per entry in a horizontal or vertical
 * content area, chosen by screen orientation. Each cell gets images, localized text and font, and
 * a button that opens a store page. Button listeners show and hide the panel, and Update cycles
 * the collected logos on the main button. The code needs moreInfo, LanguageManager and
 * AudioManager instances to exist before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;
using DG.Tweening;

public class moreController : MonoBehaviour
{
    private string jsonStr;

    private string PrefabPath = "MoreImage/Prefab/cell";
    private Transform currentContent;

    private string AppStoreURL = "https://itunes.apple.com/cn/app/id";
    private string GooglePlayURL = "https://play.google.com/store/apps/details?id=";

    private string bgPath = "MoreImage/bg/";
    private string logoPath = "MoreImage/logo/";

    /// <summary>
    /// True only when the list came from the persistent file, so the images are read from disk
    /// rather than from Resources.
    /// </summary>
    private bool isloaded;

    /// <summary>
    /// Holds each cell's logo in list order; Update rotates through these on the main button.
    /// </summary>
    private System.Collections.Generic.List<Sprite> allSprite = new System.Collections.Generic.List<Sprite>();

    private float timer;
    private int currentBgNum;

    public bool isConfirm;
    private static string localTxTpath = "/more.txt";
    private string moreUrl;
    protected ParentalGate parentalGate;

    private void Start()
    {
        // Replaces the static default so this reads the same file name that moreInfo writes.
        localTxTpath = "/more_googleplay.txt";
        // This placeholder shows until Update's first three-second tick swaps in a logo.
        transform.Find("btn_more").GetComponent<Image>().sprite = Resources.Load<Sprite>("MoreImage/logo/space");
        if (moreInfo.instance.isFinishUpdate)
        {
            FileInfo file = new FileInfo(Application.persistentDataPath + localTxTpath);

            StreamReader sr = file.OpenText();
            jsonStr = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            isloaded = true;

        }
        else if (File.Exists(Application.persistentDataPath + localTxTpath))
        {
            FileInfo file = new FileInfo(Application.persistentDataPath + localTxTpath);
            StreamReader sr = file.OpenText();
            jsonStr = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            isloaded = true;
            Debug.Log(jsonStr);
        }
        else
        {
            TextAsset textAsset = Resources.Load<TextAsset>("MoreImage/more_googleplay");
            jsonStr = textAsset.text;
            Debug.Log(jsonStr);
        }
        // Each entry is expected to carry mainID, ChineseInfo, EnglishInfo and DownLoadPath
        // fields.
        JsonData jsonData = JsonMapper.ToObject(jsonStr);
        int totalnum = jsonData.Count;
        if (Screen.width > Screen.height)
        {
            currentContent = transform.Find("more/Rect/Content_h");
            // Cells are laid out in two rows or columns, so the count is the number of entries
            // divided by two and rounded up. For 5 entries, i is 3, the width is 480*3+200=1640
            // and the anchored x is 820.
            int i = totalnum % 2 == 1 ? totalnum / 2 + 1 : totalnum / 2;
            currentContent.GetComponent<RectTransform>().sizeDelta = new Vector2(480 * i + 200, 819);
            currentContent.GetComponent<RectTransform>().anchoredPosition = new Vector2((480 * i + 200) / 2, 0);
            transform.Find("more/Rect").GetComponent<ScrollRect>().horizontal = true;
        }
        else
        {
            currentContent = transform.Find("more/Rect/Content_v");
            // Same two-per-line count for portrait. For 5 entries the height is 400*3+200=1400 and
            // the anchored y is -700.
            int i = totalnum % 2 == 1 ? totalnum / 2 + 1 : totalnum / 2;
            currentContent.GetComponent<RectTransform>().sizeDelta = new Vector2(984, 400 * i + 200);
            currentContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(25, -(400 * i + 200) / 2);
            transform.Find("more/Rect").GetComponent<ScrollRect>().vertical = true;
        }

        // Points the ScrollRect at whichever content area was chosen, so only that one scrolls.
        transform.Find("more/Rect").GetComponent<ScrollRect>().content = currentContent.GetComponent<RectTransform>();

        Font f;
        // Both Chinese variants share the simplified-Chinese font; every other language uses the
        // English font.
        if (LanguageManager.instance.GetLanguageName() == "ChineseSimplified" || LanguageManager.instance.GetLanguageName() == "ChineseTraditional")
        {
            f = Resources.Load("Font/ChineseSimplified") as Font;
        }
        else
        {
            f = Resources.Load("Font/English") as Font;
        }
        for (int i = 0; i < jsonData.Count; i++)
        {
            GameObject currentObj = Resources.Load(PrefabPath) as GameObject;
            currentObj = Instantiate(currentObj);
            currentObj.transform.SetParent(currentContent);
            currentObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            //加载游戏图片和logo

            if (!isloaded)
            {
                // The bundled sprites are looked up by mainID under the bg and logo Resources
                // folders.
                currentObj.transform.Find("bg_game").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath + jsonData[i]["mainID"]);
                currentObj.transform.Find("bg_icon").GetComponent<Image>().sprite = Resources.Load<Sprite>(logoPath + jsonData[i]["mainID"]);
            }
            else
            {
                // Disk images are read from files named by mainID, which moreInfo saves under the
                // same folder names.
                currentObj.transform.Find("bg_game").GetComponent<Image>().sprite = LoadBgFromLocal(jsonData[i]["mainID"].ToString());
                currentObj.transform.Find("bg_icon").GetComponent<Image>().sprite = LoadLogoFromLocal(jsonData[i]["mainID"].ToString());
            }
            allSprite.Add(currentObj.transform.Find("bg_icon").GetComponent<Image>().sprite);

            //修改文字
            currentObj.transform.Find("bg_download/txt_download").GetComponent<Text>().font = f;
            currentObj.transform.Find("txt_info").GetComponent<Text>().font = f;
            // Naming each cell after its mainID makes the cells identifiable in the hierarchy.
            currentObj.name = jsonData[i]["mainID"].ToString();
            if (LanguageManager.instance.GetLanguageName() == "ChineseSimplified" || LanguageManager.instance.GetLanguageName() == "ChineseTraditional")
            {
                currentObj.transform.Find("txt_info").GetComponent<Text>().text = jsonData[i]["ChineseInfo"].ToString();
                currentObj.transform.Find("bg_download/txt_download").GetComponent<Text>().text = "下载";
            }
            else
            {
                currentObj.transform.Find("txt_info").GetComponent<Text>().text = jsonData[i]["EnglishInfo"].ToString();
                currentObj.transform.Find("bg_download/txt_download").GetComponent<Text>().text = "Download";
            }

            // A fresh local is made on each pass, so each button's lambda captures its own id
            // rather than the shared loop index.
            string appId = jsonData[i]["DownLoadPath"].ToString();
            currentObj.transform.Find("btn_more").GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL(GooglePlayURL + appId);
            }
            );

        }

        transform.Find("btn_more").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            transform.Find("more").gameObject.SetActive(true);
        }
        );
        transform.Find("more/btn_quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            backMore();
        }
        );
    }

    private void OnParentAgree()
    {
        OpenWebPage.instance.OpenPage(moreUrl);
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }

    private void OnParentNotAgree()
    {
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }

    void Update()
    {
        // Every three seconds the button moves to the next logo. With 3 logos the index runs 1, 2,
        // 0, 1, and so on, because it starts at 0 and is advanced before use.
        if (timer < 3)
        {
            timer += Time.deltaTime;
        }
        else
        {
            timer = 0;
            if (currentBgNum == allSprite.Count - 1)
            {
                currentBgNum = 0;
            }
            else
            {
                currentBgNum++;
            }
            transform.Find("btn_more").GetComponent<Image>().sprite = allSprite[currentBgNum];
            // The button is set edge-on at 90 degrees about Y and tweened back to flat over half a
            // second, so the new logo appears with a flip.
            transform.Find("btn_more").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 90, 0);
            transform.Find("btn_more").GetComponent<RectTransform>().DORotateQuaternion(Quaternion.Euler(0, 0, 0), 0.5f);
        }
    }

    private void backMore()
    {
        transform.Find("more").gameObject.SetActive(false);
    }


    private Sprite LoadBgFromLocal(string texName)
    {
        // This path matches moreInfo's save location, the persistent-data folder plus
        // MoreImage/bg/ and the name with a .png extension.
        string filename = Application.persistentDataPath + "/" + bgPath + texName + ".png";
        FileStream files = new FileStream(filename, FileMode.Open, FileAccess.Read);
        files.Seek(0, SeekOrigin.Begin);
        byte[] textData = new byte[files.Length];
        files.Read(textData, 0, (int)files.Length);
        files.Close();
        files.Dispose();
        files = null;
        // These sizes only seed the texture, because LoadImage resizes it to the decoded PNG. The
        // sprite then covers the whole texture with a centered pivot.
        int width = 434;
        int height = 20 + 220;
        Texture2D mTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        mTexture.LoadImage(textData);
        return Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), new Vector2(0.5f, 0.5f));
    }

    private Sprite LoadLogoFromLocal(string texName)
    {
        // Same steps as LoadBgFromLocal, but it reads from the logo folder and starts with a
        // smaller seed size.
        string filename = Application.persistentDataPath + "/" + logoPath + texName + ".png";
        FileStream files = new FileStream(filename, FileMode.Open, FileAccess.Read);
        files.Seek(0, SeekOrigin.Begin);
        byte[] textData = new byte[files.Length];
        files.Read(textData, 0, (int)files.Length);
        files.Close();
        files.Dispose();
        files = null;
        int width = 108;
        int height = 108;
        Texture2D mTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        mTexture.LoadImage(textData);
        return Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), new Vector2(0.5f, 0.5f));
    }
}
