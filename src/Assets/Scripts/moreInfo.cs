/*
 * Downloads the more-games list and its images. Start creates the local logo and bg folders, adds
 * a platform suffix to the request URL and the remote image folders, and starts GetMoreInfo. That
 * coroutine fetches the list. If the first entry's Version differs from the one stored under
 * MoreVersion, it starts one logo and one bg download per entry; if the versions match, it only
 * sets isFinishUpdate. Whichever download brings both counters to the entry count saves the
 * version and writes the list to the local file that moreController reads.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;

public class moreInfo : MonoBehaviour
{
    public static moreInfo instance;
    /// <summary>
    /// This is replaced in Start, so the list is written to a platform-specific file name.
    /// </summary>
    private static string localTxTpath = "/more.txt";
    private static string savelogoPath = "/MoreImage/logo";
    private static string savebgPath = "/MoreImage/bg";

    private static string TexUrl = "https://moregames.example/MoreGame";
    /// <summary>
    /// The remote folders get the platform suffix in Start, but the local save folders do not, so
    /// files always land in the same local folder.
    /// </summary>
    private string logopath = "/MoreImage/logo";
    private string bgpath = "/MoreImage/bg";
    private string txtUrl = "https://moregames.example/MoreGame/test2.php?platform=";

    private string jsonStr = string.Empty;

    private string VersionStr = string.Empty;

    public  bool isFinishUpdate;

    private int totalTexNum;
    private int bgTexNum;
    private int logoTexNum;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (!Directory.Exists(Application.persistentDataPath + savelogoPath))
        {
            Directory.CreateDirectory(Application.persistentDataPath + savelogoPath);
        }
        if (!Directory.Exists(Application.persistentDataPath + savebgPath))
        {
            Directory.CreateDirectory(Application.persistentDataPath + savebgPath);
        }

        txtUrl = txtUrl + "googleplay";
        logopath = logopath + "_googleplay";
        bgpath = bgpath + "_googleplay";
        localTxTpath = "/more_googleplay.txt";

        StartCoroutine(GetMoreInfo());
    }

    IEnumerator GetMoreInfo()
    {
        WWW www = new WWW(txtUrl);
        Debug.Log(txtUrl);
        yield return www;
        if (www.isDone)
        {
            byte[] byteString = www.bytes;
            // The response is decoded as UTF-8 before any check, so the raw text is logged even
            // for failed requests.
            jsonStr = System.Text.Encoding.UTF8.GetString(byteString);

            Debug.Log(jsonStr);
            if (www.error != null && www.error.Length > 0)
            {
                Debug.Log(www.error);
            }
            else
            {
                // Responses that do not begin with an object or array bracket are ignored, and
                // isFinishUpdate stays false.
                if (jsonStr.Length > 0 && (jsonStr[0] == '{' || jsonStr[0] == '['))
                {
                    JsonData jsonMore = JsonMapper.ToObject(jsonStr.Trim());
                    totalTexNum = jsonMore.Count;
                    // Only the first entry's Version decides whether anything is fetched again.
                    VersionStr = jsonMore[0]["Version"].ToString();
                    if (VersionStr != PlayerPrefs.GetString("MoreVersion"))
                    {
                        for (int i = 0; i < jsonMore.Count; i++)
                        {

                            StartCoroutine(SaveLogotoLocalPath(jsonMore[i]["mainID"].ToString()));
                            StartCoroutine(SaveBgtoLocalPath(jsonMore[i]["mainID"].ToString()));
                    
                        }
                    }
                    else
                    {
                        // When the version matches, nothing is downloaded or rewritten; the
                        // earlier saved list and images are reused.
                        isFinishUpdate = true;
                    }
                }


            }
        }
    }



    //存贮图片
    IEnumerator SaveLogotoLocalPath(string texname)
    {
        WWW www = new WWW(TexUrl + logopath + "/" + texname + ".png");
        yield return www;

        if (www.isDone)
        {
            if (www.error != null && www.error.Length > 0)
            {
                // A failed image is not counted, so the counters cannot reach totalTexNum and no
                // version or list is saved this run.
                yield break;
            }
            // The image is saved and counted only when the byte count equals the Content-Length
            // header; otherwise completion is never reached.
            if (www.responseHeaders["CONTENT-LENGTH"] == www.bytes.Length.ToString())
            {
                string tempFilePath = Application.persistentDataPath + savelogoPath + "/" + texname + ".png";
                File.WriteAllBytes(tempFilePath, www.bytes);
                logoTexNum++;
                // The two counters rise separately, so only the last download sees both equal the
                // total. With 4 entries, whichever of logo or bg reaches 4 second runs this block.
                if (bgTexNum == logoTexNum && logoTexNum == totalTexNum)
                {
                    Debug.Log("DownLoadFinfished------------");
                    isFinishUpdate = true;
                    PlayerPrefs.SetString("MoreVersion", VersionStr);
                    // The list is written after all images are on disk, so moreController's file
                    // check never finds a list without its images.
                    File.WriteAllText(Application.persistentDataPath + localTxTpath, jsonStr);
                }
            }
        }
    }

    IEnumerator SaveBgtoLocalPath (string texname)
    {
        WWW www = new WWW(TexUrl + bgpath + "/" + texname + ".png");
        yield return www;

        if (www.isDone)
        {
            if (www.error != null && www.error.Length > 0)
            {
                yield break;
            }
            if (www.responseHeaders["CONTENT-LENGTH"] == www.bytes.Length.ToString())
            {
                string tempFilePath = Application.persistentDataPath + savebgPath + "/" + texname + ".png";
                File.WriteAllBytes(tempFilePath, www.bytes);
                bgTexNum++;
                if (bgTexNum == logoTexNum && bgTexNum == totalTexNum)
                {
                    Debug.Log("DownLoadFinfished------------");
                    isFinishUpdate = true;
                    PlayerPrefs.SetString("MoreVersion", VersionStr);


                    // CreateText overwrites any earlier list, which matches what the logo path
                    // does with WriteAllText.
                    FileInfo file = new FileInfo(Application.persistentDataPath + localTxTpath);

                    StreamWriter sw = file.CreateText();
                    sw.Write(jsonStr);
                    sw.Close();
                    sw.Dispose();
                }

            }
        }
    }


}
