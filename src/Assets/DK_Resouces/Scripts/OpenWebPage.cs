/*
 * A scene-persistent singleton that passes a non-empty address to Application.OpenURL. Reading
 * instance creates a GameObject named OpenWebPage if none exists, and AddComponent runs Awake
 * immediately, which registers it.
 */
using UnityEngine;

/// <summary>
/// 打开网页
/// </summary>
public class OpenWebPage : MonoBehaviour
{
    private static OpenWebPage _instance = null;
    public static OpenWebPage instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "OpenWebPage";
                _instance = go.AddComponent<OpenWebPage>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A later copy, such as one placed in a scene, destroys its own GameObject, so instance
        // keeps the first one.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 用浏览器或商店打开网址
    /// </summary>
    /// <param name="url"></param>
    public void OpenPage(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        Application.OpenURL(url);
    }
}
