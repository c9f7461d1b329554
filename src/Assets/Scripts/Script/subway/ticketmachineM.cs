/*
 * Runs a ticket-machine mini-game: the player drags a card into its slot and types the displayed
 * price on a two-digit keypad to get a ticket. Awake wires the keypad buttons. Start records the
 * slot position, wires the return button and sets up first-time tips. Update reveals the price
 * after one second and handles the card drag. The keypad listeners and Update share inputPrice and
 * randomPrice, and GameisEnd stops drag handling once the card is placed. A correct price plays a
 * ticket animation, fades in the background and destroys the object.
 */
using DG.Tweening;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ticketmachineM : MonoBehaviour
{
    /// <summary>
    /// Price the player must type; fixed to 5 in Start when a tip is shown, otherwise drawn once in
    /// Update.
    /// </summary>
    private int randomPrice;
    /// <summary>
    /// Digits typed so far; the keypad handlers cap it at two characters.
    /// </summary>
    private StringBuilder inputPrice = new StringBuilder();
    private Vector2 targetfinalPos = Vector2.zero;
    /// <summary>
    /// Maximum distance, in anchored UI units, between the released card and the slot for the drop
    /// to count.
    /// </summary>
    public int distanceThreshold = 180;
    /// <summary>
    /// Anchored position of card_slot, captured in Start.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;
    private bool GameisEnd = false;
    /// <summary>
    /// When true, Update keeps the fixed tutorial price instead of drawing a random one.
    /// </summary>
    private bool isTip = false;
    /// <summary>
    /// Cleared after the price is first shown, so it is only drawn once.
    /// </summary>
    private bool isRandomPrice = true;
    /// <summary>
    /// Seconds accumulated in Update, counted up to 1 before the price appears.
    /// </summary>
    private float timer;

    private void Awake()
    {
        //按钮1-9，查看和刷新
        transform.Find("digital/btn_1").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            // Only two digits are accepted: pressing 1 then 2 gives "12", and a third press is
            // ignored until a digit is deleted or the input is cleared.
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("1");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_2").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("2");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_3").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("3");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_4").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("4");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_5").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("5");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
                // Besides entering the digit, pressing 5 makes the tip visible again at a fixed
                // spot and bobs it up 15 units each second, looping; Update hides it again on the
                // next mouse press.
                transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = new Vector2(390, -180);
                transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                transform.Find("tip").GetComponent<RectTransform>().DOAnchorPosY(-165, 1.0f).SetLoops(-1);
            }
        });
        transform.Find("digital/btn_6").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("6");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_7").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("7");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_8").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("8");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_9").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("9");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_0").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            if (inputPrice.Length < 2)
            {
                inputPrice.Append("0");
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("digital/btn_check").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            // Empty input is ignored, which also keeps int.Parse from receiving an empty string.
            if (inputPrice.ToString() == string.Empty)
            {
                return;
            }
            else
            {
                // Input has at most two digits, so the parsed value is 0 to 99; "05" parses to 5
                // and matches a price of 5.
                int price = int.Parse(inputPrice.ToString());
                //判断是否为随机值正确
                if (price == randomPrice)
                {
                    // On a match, the mask object is activated, then the ticket fades in over one
                    // second before the completion sequence runs.
                    transform.Find("digital/mask").gameObject.SetActive(true);
                    transform.Find("ticket_slot/ticket").GetComponent<Image>().DOFade(1, 1.0f).OnComplete(() =>
                    {
                        AudioManager.instance.PlaySound("game_completion_sound");
                        transform.Find("ticket_slot/ticket").gameObject.SetActive(false);
                        transform.Find("ticket_slot/ticketcomplete").gameObject.SetActive(true);
                        // ticketcomplete moves to bg's world position; once there, bg fades in
                        // over two seconds and the whole machine is disabled and destroyed.
                        transform.Find("ticket_slot/ticketcomplete").transform.DOMove(transform.Find("bg").transform.position, 1.0f).OnComplete(() =>
                        {
                            transform.Find("bg").GetComponent<Image>().DOFade(1, 2).OnComplete(() =>
                            {
                                gameObject.SetActive(false);
                                Destroy(gameObject);
                            });
                        });
                        // star_blue appears as soon as the ticket fade finishes, while the move
                        // animation is still running.
                        transform.Find("star_blue").gameObject.SetActive(true);
                    });
                }
                else
                {
                    AudioManager.instance.PlaySound("wrong");
                    // A wrong price empties the input so the player starts over.
                    inputPrice.Remove(0, inputPrice.Length);
                    transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
                }
            }
        });
        transform.Find("digital/btn_delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySound("keyboard_button_sound");
            // Delete does nothing on empty input; otherwise it drops the last digit, so "12"
            // becomes "1".
            if (inputPrice.Length > 0)
            {
                inputPrice.Remove(inputPrice.Length - 1, 1);
                transform.Find("digital/txt_input").GetComponent<Text>().text = inputPrice.ToString();
            }
        });
        transform.Find("view").GetComponent<Button>().onClick.AddListener(() =>
        {
            
        });
    }
    // Use this for initialization
    void Start()
    {
        // The drop test in Update compares the card against this anchored position.
        targetPos = transform.Find("card_slot").GetComponent<RectTransform>().anchoredPosition;

        //返回按钮
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            // Leaving shows an interstitial ad before the machine is disabled and destroyed.
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            Destroy(gameObject);
        });
        //是否为首次使用游戏
        if (TipsManager.instance.GetisShowTips())
        {
            // Tips apply only when a level-one scene (highspeedrailATB, subway) or a level-two
            // scene (highspeedrailBTA, maglevtrain) is a sibling under the same parent, and only
            // while TipsManager reports that level's ticket-machine tip as pending.
            if (transform.parent.transform.Find("highspeedrailATB_scene") || transform.parent.transform.Find("subway_scene"))
            {
                if (TipsManager.instance.Getlevel1ticketmachine() == true)
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    isTip = true;
                    // With a tip active, the price is fixed at 5, matching the extra tip handling
                    // on the 5 key; isTip stops Update from replacing it.
                    randomPrice = 5;
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(220, -325), 2.0f).SetLoops(-1);
                }
            }
            if (transform.parent.transform.Find("highspeedrailBTA_scene") || transform.parent.transform.Find("maglevtrain_scene"))
            {
                if (TipsManager.instance.Getlevel2ticketmachine() == true)
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    isTip = true;
                    randomPrice = 5;
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(220, -325), 2.0f).SetLoops(-1);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        //判断画面时间
        if (timer < 1)
        {
            // The price stays hidden for the first second; after that, the block below runs once
            // because isRandomPrice is cleared.
            timer += Time.deltaTime;
        }
        else
        {
            if (isRandomPrice == true)
            {
                //随机票价数字
                if (!isTip)
                {
                    // Unity's integer Random.Range excludes the upper bound, so the price is 1 to
                    // 19.
                    randomPrice = Random.Range(1, 20);
                }
                transform.Find("digital/txt_price").GetComponent<Text>().text = randomPrice.ToString();
                isRandomPrice = false;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Any mouse press hides the tip by making it transparent, resets its position and
            // stops its looping tween.
            transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            transform.Find("tip").GetComponent<RectTransform>().DOKill();
        }

        if (!GameisEnd)
        {
            //点击卡片
            if (Input.GetMouseButton(0))
            {
                //判断卡片是否显示
                if (transform.Find("card").gameObject.activeSelf == true)
                {
                    // While the button is held and the card is visible, the card jumps to the
                    // cursor's world position; its z is then reset to 0 through anchoredPosition3D
                    // so it stays on the canvas plane.
                    transform.Find("card").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    targetfinalPos = transform.Find("card").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("card").GetComponent<RectTransform>().anchoredPosition3D =
                        new Vector3(targetfinalPos.x, targetfinalPos.y, 0);
                }
            }
            //卡片预设位置和指定位置的距离
            if (Input.GetMouseButtonUp(0) &&
                Vector2.Distance(transform.Find("card").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                //播放音频
                AudioManager.instance.PlaySound("correct_prompt");
                //显示蓝星+漩涡
                transform.Find("card").gameObject.SetActive(false);
                // The drop counts only on the release frame and within distanceThreshold of the
                // slot. Released at (100,0) with the slot at (0,0), the distance is 100 < 180 and
                // the drop is accepted; at (200,0) it fails and the card stays where it was
                // dropped. On acceptance, the loose card is hidden and the slot's card image fades
                // in.
                transform.Find("card_slot/card").GetComponent<Image>().DOFade(1, 1.0f);
                // Removing the mask and setting GameisEnd end the drag phase; card dragging never
                // runs again for this object.
                transform.Find("digital/mask").gameObject.SetActive(false);
                GameisEnd = true;
                // The star shows for 1.5 seconds while the tip moves to a new spot and bobs 20
                // units, from y -15 to 5.
                StartCoroutine(Showpartical());
                transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                transform.Find("tip").GetComponent<RectTransform>().anchoredPosition = new Vector2(300, -15);
                transform.Find("tip").GetComponent<RectTransform>().DOAnchorPosY(5, 1.0f).SetLoops(-1);
            }
        }
    }

    /// <summary>
    /// Coroutine that shows the star object and hides it again 1.5 seconds later.
    /// </summary>
    private IEnumerator Showpartical()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }
}
