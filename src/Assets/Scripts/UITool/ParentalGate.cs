/*
 * Digit pad that asks for a birth year and calls onParentAgree when the typed year makes the user
 * 16 to 100 years old by the current calendar year, or onParentNotAgree when quit is pressed. The
 * button handlers all work on one StringBuilder capped at four characters and copy it into the
 * txt_date label after each change. A failed check clears the input and plays the wrong-answer
 * sound. RefreshText empties that buffer and sets the localized prompts and font; Start calls it
 * once, and UIManager calls it again each time the gate is shown.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ParentalGate : MonoBehaviour
{
    /// <summary>
    /// 允许进入亲子门。
    /// </summary>
    public UnityAction onParentAgree;
    /// <summary>
    /// 拒绝进入亲子门。
    /// </summary>
    public UnityAction onParentNotAgree;

    /// <summary>
    /// Holds at most four typed digits; every handler shares it, and RefreshText and a failed check
    /// empty it.
    /// </summary>
    private StringBuilder date = new StringBuilder();

    // Start is called before the first frame update
    void Start()
    {
        // Listeners are added only here, and Start runs once per object, so a reused gate keeps a
        // single set of handlers.
        RefreshText();
        transform.Find("number/btn_1").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            // Past four digits a press is ignored but still plays the click sound; the same cap
            // applies to every digit button.
            if (date.Length < 4)
            {
                date.Append("1");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_2").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("2");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_3").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("3");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_4").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("4");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_5").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("5");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_6").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("6");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_7").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("7");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_8").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("8");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_9").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("9");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_0").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            if (date.Length < 4)
            {
                date.Append("0");
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_check").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            int year;
            // A failed parse, such as on empty input, leaves year at 0, so the difference equals
            // the current year and fails the 100 upper bound.
            int.TryParse(date.ToString(), out year);
            int nowYear = System.DateTime.Now.Year;
            // Both bounds are inclusive: a year 16 below the current one passes while 15 below
            // fails, and 100 below passes while 101 below fails.
            if (nowYear - year >= 16 && nowYear - year <= 100)
            {
                // On success the typed digits are kept; hiding or destroying the gate is up to the
                // callback.
                if (onParentAgree != null)
                {
                    onParentAgree();
                }
            }
            else
            {
                // Clears every digit so the next attempt starts from an empty entry.
                date.Remove(0, date.Length);
                AudioManager.instance.PlayWrongButton();
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }

        });
        transform.Find("number/btn_delete").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            // On empty input the delete press only plays the click sound.
            if (date.Length > 0)
            {
                date.Remove(date.Length - 1, 1);
                transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
            }
        });
        transform.Find("number/btn_quit").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AudioManager.instance.PlayButtonSound();
            // Quitting does not clear the digits; the next RefreshText does.
            if (onParentNotAgree != null)
            {
                onParentNotAgree();
            }
        });


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshText()
    {
        // Empties the buffer first so the label below shows no digits.
        date.Remove(0, date.Length);
        transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
        // The English strings are keys passed to LanguageManager, which returns the text for the
        // current language.
        transform.Find("number/txt_msg1").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Are you a grown-up?");
        transform.Find("number/txt_msg2").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Please enter your year of birth.");
        transform.Find("number/txt_msg3").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Message");
        transform.Find("number/txt_msg1").GetComponent<Text>().font = LanguageManager.instance.GetFont();
        transform.Find("number/txt_msg2").GetComponent<Text>().font = LanguageManager.instance.GetFont();
        transform.Find("number/txt_msg3").GetComponent<Text>().font = LanguageManager.instance.GetFont();
    }
}
