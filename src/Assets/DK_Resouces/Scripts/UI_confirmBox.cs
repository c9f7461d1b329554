/*
 * Implements a birth-year gate panel. The user types up to four digits on an on-screen keypad, and
 * on confirm the year is checked against the current year. A passing year either reveals a sibling
 * "shop" object or opens a web page, as chosen by SetisShop. The keypad handlers and RefreshText
 * share the date buffer and rewrite the txt_date label after each change to it. Awake publishes
 * the static instance, Start wires the buttons once and then hides the panel, and each later
 * activation runs OnEnable, which clears the buffer and reapplies localized texts and font.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LitJson;
using System;



public class UI_confirmBox : MonoBehaviour
{

    /// <summary>
    /// Localized UI strings fetched by RefreshText and read with English phrases as keys.
    /// </summary>
    private JsonData UIjsondata;

    public static UI_confirmBox instance;
    /// <summary>
    /// Digits typed so far; the keypad caps it at four characters, and RefreshText or a failed
    /// check empties it.
    /// </summary>
    private StringBuilder date = new StringBuilder();
    /// <summary>
    /// Picks the outcome of a passed check: true reveals the sibling shop object, false opens the
    /// web page. Starts true until SetisShop changes it.
    /// </summary>
    private bool isshowShop=true;

    /// <summary>
    /// Runs on every activation, so each time the panel is shown it starts with an empty entry and
    /// current-language texts; on the first activation this runs before Start.
    /// </summary>
    private void OnEnable()
    {
        RefreshText();
    }
    void Awake()
    {
        // Stores the static reference; a later instance waking up would overwrite it.
        instance = this;
    }


    void Start()
    {
        // Hides the panel right after its first activation; the rest of Start still runs, so all
        // listeners below are registered.
        gameObject.SetActive(false);
        // Each digit button appends its digit only while fewer than four are held, so a fifth
        // press is ignored, then copies the buffer to the label.
        transform.Find("number/btn_1").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("1");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_2").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("2");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_3").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("3");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_4").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("4");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_5").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("5");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_6").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("6");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_7").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("7");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_8").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("8");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_9").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("9");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_0").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("0");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });

        // Confirm parses the buffer and accepts only an age, taken as current year minus entered
        // year, from 16 to 100 inclusive.
        transform.Find("number/btn_check").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            int year;
            // A failed parse, such as an empty buffer, leaves year at 0, so the difference equals
            // the current year, exceeds 100 and falls into the reject branch.
            int.TryParse(date.ToString(), out year);
            int nowYear = DateTime.Now.Year;
            // Worked example: if the current year is Y, entered years Y-100 through Y-16 pass; a
            // two-digit entry like 85 gives a difference far above 100 and fails.
            if (nowYear - year >= 16 && nowYear - year <= 100)
            {
                
                // Hides the panel before moving on; the shop is looked up as a sibling under the
                // same parent.
                gameObject.SetActive(false);

                if (isshowShop)
                {
                    transform.parent.Find("shop").gameObject.SetActive(true);
                }
                else
                {
                    OpenWebPage.instance.OpenPage("http://studio.example/apps");
                }
               
            }
            else
            {
                // Rejection wipes the whole entry, not just the last digit, and plays the
                // wrong-answer sound.
                date.Remove(0, date.Length);
                AudioManager.instance.PlayWrongButton();
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }

        });
        transform.Find("number/btn_delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Delete removes only the last digit and does nothing on an empty buffer.
            if (date.Length>0)
            {
                date.Remove(date.Length - 1, 1);
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        // Quit hides the panel without checking; the leftover entry is cleared on the next
        // activation by OnEnable.
        transform.Find("number/btn_quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            gameObject.SetActive(false);
        });


    }
    

    public void RefreshText()
    {
       
        // Clearing here is what resets the entry each time the panel opens.
        date.Remove(0, date.Length);

        transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
        UIjsondata = LanguageManager.instance.GetUILanguage();

        // For Arabic the three message texts are turned 180 degrees about Y, mirroring them; the
        // else branch restores zero rotation so switching to another language undoes it.
        if (LanguageManager.instance.GetisArabic())
        {
            transform.Find("number/txt_msg1").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
            transform.Find("number/txt_msg2").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
            transform.Find("number/txt_msg3").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.Find("number/txt_msg1").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            transform.Find("number/txt_msg2").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            transform.Find("number/txt_msg3").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
        }
        transform.Find("number/txt_msg1").GetComponent<Text>().text = UIjsondata["Are you a grown-up?"].ToString();
        transform.Find("number/txt_msg2").GetComponent<Text>().text = UIjsondata["Please enter your year of birth."].ToString();
        transform.Find("number/txt_msg3").GetComponent<Text>().text = UIjsondata["Message"].ToString();
        
        transform.Find("number/txt_msg1").GetComponent<Text>().font = LanguageManager.instance.GetFont();
        transform.Find("number/txt_msg2").GetComponent<Text>().font = LanguageManager.instance.GetFont();
        transform.Find("number/txt_msg3").GetComponent<Text>().font = LanguageManager.instance.GetFont();
    }

    /// <summary>
    /// Read only when confirm succeeds, so it can be changed any time before that.
    /// </summary>
    public void SetisShop(bool isshop)
    {
        isshowShop = isshop;
    }


}
