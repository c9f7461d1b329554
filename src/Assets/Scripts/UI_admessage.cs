/*
 * Message popup that fills txt_message from the admessage entry of the UI language data in the
 * current font, mirrors the label for Arabic, and destroys its own GameObject when btn_quit is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI_admessage : MonoBehaviour
{
    JsonData UIjsondata;
    // Start is called before the first frame update
    void Start()
    {
        UIjsondata = LanguageManager.instance.GetUILanguage();

        if (LanguageManager.instance.GetisArabic())
        {
            // A 180-degree turn around Y flips the label horizontally.
            transform.Find("txt_message").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180.0f, 0);
        }
        else
        {
            transform.Find("txt_message").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0, 0);
        }
        transform.Find("txt_message").GetComponent<Text>().text = UIjsondata["admessage"].ToString();
        transform.Find("txt_message").GetComponent<Text>().font = LanguageManager.instance.GetFont();

        transform.Find("btn_quit").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            Destroy(gameObject);
        });
    }
}
