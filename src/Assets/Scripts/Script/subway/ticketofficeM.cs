/*
 * Runs a ticket-gate mini-game in which the player drags a ticket onto the checker. Start records
 * the checker's position, wires the return button and shows a first-time tip. Update moves the
 * ticket while the mouse is held and, if it is released close enough, plays the gate animation. On
 * success and on leaving, it finds the sibling scene object for the current train type under its
 * parent and calls CheckTicketSucceed or showPersonTip on it, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static GameData;

public class ticketofficeM : MonoBehaviour
{
    private Vector2 targetfinalPos = Vector2.zero;
    /// <summary>
    /// Maximum anchored distance between the released ticket and the checker for the drop to count.
    /// </summary>
    public int distanceThreshold = 180;
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// Set once the ticket is accepted; Update then skips all drag and drop handling.
    /// </summary>
    private bool GameisEnd = false;

    // Use this for initialization
    void Start()
    {
        // ticket_check's anchored position, the drop target that Update compares against.
        targetPos = transform.Find("ticket_check").GetComponent<RectTransform>().anchoredPosition;
        //返回按钮
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            // Destroy takes effect at the end of the frame, so transform.parent is still reachable
            // for the switch below.
            gameObject.SetActive(false);
            Destroy(gameObject);
            // Each train type maps to its sibling scene object; both high-speed rail directions
            // use highspeedrailSceneM under different object names, and tram or any other type
            // falls to default, so nothing is called.
            switch (GameData.instance.GetTrainDemandType())
            {
                case TrainDemandType.bullet:
                    transform.parent.transform.Find("bullet_scene").GetComponent<bulletSceneM>().showPersonTip();
                    break;
                case TrainDemandType.cablecar:
                    transform.parent.transform.Find("cablecar_scene").GetComponent<cablecarSceneM>().showPersonTip();
                    break;
                case TrainDemandType.highspeedrailATB:
                    transform.parent.transform.Find("highspeedrailATB_scene").GetComponent<highspeedrailSceneM>().showPersonTip();
                    break;
                case TrainDemandType.highspeedrailBTA:
                    transform.parent.transform.Find("highspeedrailBTA_scene").GetComponent<highspeedrailSceneM>().showPersonTip();
                    break;
                case TrainDemandType.maglevtrain:
                    transform.parent.transform.Find("maglevtrain_scene").GetComponent<maglevtrainSceneM>().showPersonTip();
                    break;
                case TrainDemandType.monorailtrain:
                    transform.parent.transform.Find("monorailtrain_scene").GetComponent<monorailtrainSceneM>().showPersonTip();
                    break;
                case TrainDemandType.subway:
                    transform.parent.transform.Find("subway_scene").GetComponent<subwaySceneM>().showPersonTip();
                    break;
                case TrainDemandType.underseatrain:
                    transform.parent.transform.Find("underseatrain_scene").GetComponent<underseatrainSceneM>().showPersonTip();
                    break;
                default:
                    break;
            }
        });
        //是否为首次使用游戏
        if (TipsManager.instance.GetisShowTips())
        {
            // The tip appears only for level-one scenes (highspeedrailATB, subway) or level-two
            // scenes (highspeedrailBTA, maglevtrain), and only if TipsManager reports that level's
            // ticket-office tip as pending; it loops a two-second move toward (-200, 60).
            if (transform.parent.transform.Find("highspeedrailATB_scene") || transform.parent.transform.Find("subway_scene"))
            {
                if (TipsManager.instance.Getlevel1tickeoffice() == true)
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-200, 60), 2.0f).SetLoops(-1);
                }
            }
            if (transform.parent.transform.Find("highspeedrailBTA_scene") || transform.parent.transform.Find("maglevtrain_scene"))
            {
                if (TipsManager.instance.Getlevel2tickeoffice() == true)
                {
                    transform.Find("tip").gameObject.SetActive(true);
                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-200, 60), 2.0f).SetLoops(-1);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameisEnd)
        {
            //点击车票
            if (Input.GetMouseButton(0))
            {
                // Holding the mouse anywhere hides the tip and stops its tween, whether or not the
                // ticket is being dragged.
                transform.Find("tip").gameObject.SetActive(false);
                transform.Find("tip").GetComponent<RectTransform>().DOKill();
                //判断车票是否显示
                if(transform.Find("ticket").gameObject.activeSelf == true)
                {
                    // The ticket follows the cursor in world space, and its z is zeroed so it
                    // stays on the canvas plane.
                    transform.Find("ticket").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    targetfinalPos = transform.Find("ticket").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("ticket").GetComponent<RectTransform>().anchoredPosition3D =
                        new Vector3(targetfinalPos.x, targetfinalPos.y, 0);
                }
            }
            //卡片预设位置和指定位置的距离
            if (Input.GetMouseButtonUp(0) &&
                Vector2.Distance(transform.Find("ticket").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
            {
                // Reached only on the release frame with the ticket closer than distanceThreshold
                // to the checker: 120 units away passes, 200 does not. A failed drop leaves the
                // ticket where it was released.
                AudioManager.instance.PlaySound("correct_prompt");
                // Setting GameisEnd here makes later frames skip the drag and drop checks while
                // the animations play.
                GameisEnd = true;
                transform.Find("ticket").gameObject.SetActive(false);
                // The board fades out while the lights and completed ticket fade in, all over one
                // second in parallel; the completion step is chained to the green light's fade.
                transform.Find("machine/board").GetComponent<Image>().DOFade(0, 1.0f);
                transform.Find("star").gameObject.SetActive(true);
                transform.Find("machine/light_green_left").GetComponent<Image>().DOFade(1, 1.0f);
                transform.Find("ticket_complete").GetComponent<Image>().DOFade(1, 1.0f);

                transform.Find("machine/light_green").GetComponent<Image>().DOFade(1, 1.0f).OnComplete(() =>
                {
                    transform.Find("star").gameObject.SetActive(false);
                    AudioManager.instance.PlaySound("game_completion_sound");
                    // The scene is notified before the background fades in and the office destroys
                    // itself.
                    GameSucceed();
                    transform.Find("star_blue").gameObject.SetActive(true);
                    transform.Find("bg").GetComponent<Image>().DOFade(1, 2).OnComplete(() =>
                    {
                        gameObject.SetActive(false);
                        Destroy(gameObject);
                    });
                });

            }
        }
    }

    /// <summary>
    /// Tells the sibling scene object for the current train type that the ticket check passed; for
    /// tram and unlisted types, nothing is called.
    /// </summary>
    private void GameSucceed()
    {
        switch (GameData.instance.GetTrainDemandType())
        {
            case TrainDemandType.bullet:
                transform.parent.transform.Find("bullet_scene").GetComponent<bulletSceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.cablecar:
                transform.parent.transform.Find("cablecar_scene").GetComponent<cablecarSceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.highspeedrailATB:
                transform.parent.transform.Find("highspeedrailATB_scene").GetComponent<highspeedrailSceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.highspeedrailBTA:
                transform.parent.transform.Find("highspeedrailBTA_scene").GetComponent<highspeedrailSceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.maglevtrain:
                transform.parent.transform.Find("maglevtrain_scene").GetComponent<maglevtrainSceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.monorailtrain:
                transform.parent.transform.Find("monorailtrain_scene").GetComponent<monorailtrainSceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.subway:
                transform.parent.transform.Find("subway_scene").GetComponent<subwaySceneM>().CheckTicketSucceed();
                break;
            case TrainDemandType.underseatrain:
                transform.parent.transform.Find("underseatrain_scene").GetComponent<underseatrainSceneM>().CheckTicketSucceed();
                break;
            default:
                break;
        }
    }

}
