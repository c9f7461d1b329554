/*
 * Runs a drag-and-drop baggage screening minigame on a UI canvas. Awake builds a random bag
 * holding three ordinary items and three dangerous ones, Start slides the bag in with tweens and
 * wires the buttons, and Update handles picking, dragging and dropping. Input is ignored until
 * GameisEnd turns false at the end of the intro tween. A pressed item is hidden and its look is
 * copied onto one shared "target" image that follows the pointer, while currentTarget remembers
 * which item it was. On release an ordinary item goes back into the bag, and a dangerous one
 * counts only if dropped within distanceThreshold of targetPos; the third counted drop fades the
 * scene out and destroys it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every child is looked up by path with transform.Find at each use, so the prefab must keep names
/// such as prompt, tip, target, targetPos, star, bg and the bag paths below.
/// </summary>
public class securitymachineM : MonoBehaviour {
	/// <summary>
	/// Resource folders; GameInitialization appends a number, so bagTexpath + 3 loads the texture
	/// at TicketGame/securitymachine/bag/3.
	/// </summary>
	private string bagTexpath = "TicketGame/securitymachine/bag/";
	private string bagmachineTexpath = "TicketGame/securitymachine/bag1/";
	private string normalTexpath = "TicketGame/securitymachine/normal/";
	private string dangerTexpath = "TicketGame/securitymachine/danger/";
	/// <summary>
	/// Counts dangerous items accepted at the drop zone; the game ends when it reaches 3.
	/// </summary>
	private int succeedNum = 0;
	/// <summary>
	/// True from an accepted drop until that drop's fade callback finishes, so no other release is
	/// checked in between.
	/// </summary>
	private bool stopgame = false;
	//系统自动校正的距离(可根据实际情况设置,正式版中此数值应该相对小点)
	public int distanceThreshold = 200;
	//物品正确的位置
	private Vector2 targetPos = new Vector2(0, 100);
	//物品最终的位置
	private Vector2 targetfinalPos = Vector2.zero;

    //游戏是否结束
    bool GameisEnd = true;

    /// <summary>
    /// Holds the name of the item being dragged (danger1..3 or normal1..3). It serves both as a
    /// kind test through Contains("normal") and as the last segment of child paths.
    /// </summary>
    string currentTarget = string.Empty;
	private void Awake()
	{
        // Awake runs before Start, so sprites and sizes are already set when the intro tweens
        // start moving the bag.
        GameInitialization();
    }
	// Use this for initialization
	void Start () {
        // The hint and the help panel open on their own only when tips are enabled and the
        // matching level flag is set; the level is chosen by which scene object sits beside this
        // one under the same parent.
        if (TipsManager.instance.GetisShowTips())
        {
            // Find returns null when no child has that name, and Unity's bool conversion of a
            // Transform is false for null, so this tests which scene is present.
            if (transform.parent.transform.Find("highspeedrailATB_scene")  || transform.parent.transform.Find("subway_scene"))
            {
                if (TipsManager.instance.Getlevel1securitymachine())
                {
                    transform.Find("prompt").gameObject.SetActive(true);
                    transform.Find("tip").gameObject.SetActive(true);
                }
            }

            if (transform.parent.transform.Find("highspeedrailBTA_scene") || transform.parent.transform.Find("maglevtrain_scene"))
            {
                if (TipsManager.instance.Getlevel2securitymachine())
                {
                    transform.Find("prompt").gameObject.SetActive(true);
                    transform.Find("tip").gameObject.SetActive(true);
                }
            }
        }

        // Intro: the conveyor bag slides to x = -463 over 2 s. After that it slides back to 0
        // while the screen bag slides to 0, and only when the screen bag arrives is input enabled.
        AudioManager.instance.PlaySound("conveyor_belt_sound");
        transform.Find("transfer_station/bag").GetComponent<RectTransform>().DOAnchorPosX(-463f, 2f).SetEase(Ease.Linear).OnComplete(()=> {

            transform.Find("transfer_station/bag").GetComponent<RectTransform>().DOAnchorPosX(0f, 2f).SetEase(Ease.Linear);

            transform.Find("security_inspection_machine/screen/bag").GetComponent<RectTransform>().DOAnchorPosX(0f, 2f).SetEase(Ease.Linear)
           .OnComplete(() => {
               // The hint is made fully opaque and then moves to y = -320 every 2 s, restarting
               // forever (-1 loops) until Update kills it.
               transform.Find("tip").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
               transform.Find("tip").GetComponent<RectTransform>().DOAnchorPosY(-320f, 2f).SetLoops(-1, LoopType.Restart);
               // Input opens only at this point, because GameisEnd starts true.
               GameisEnd = false;
                
            });
            });
        // The help button and the quit button inside the panel only toggle the prompt; while it is
        // open, Update skips picking and dragging.
        transform.Find("btn_question").GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.instance.PlayButtonSound();
            transform.Find("prompt").gameObject.SetActive(true);
        });
        transform.Find("prompt/btn_quit").GetComponent<Button>().onClick.AddListener(() => {

                AudioManager.instance.PlayButtonSound();
                transform.Find("prompt").gameObject.SetActive(false);
            
        });
        // The return button shows an interstitial ad and then removes the whole minigame object.
        transform.Find("btn_return").GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.instance.PlayButtonSound();
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            gameObject.SetActive(false);
            Destroy(gameObject);
        });
    }
	
	// Update is called once per frame
	void Update () {
        // Input is processed only between the end of the intro and a finished game. It is also
        // paused while an accepted drop fades in, because GameisEnd is set back to true.
        if (!GameisEnd)
        {
            if (transform.Find("prompt").gameObject.activeSelf == false)
            {
                if (Input.GetMouseButton(0))
                {
                    //tip动画停止显示
                    transform.Find("tip").GetComponent<RectTransform>().DOKill();
                    // The hint tween is killed before it is hidden, so the infinite loop does not
                    // keep running on an inactive object. This repeats on every held frame.
                    transform.Find("tip").gameObject.SetActive(false);



                    // On the first held frame target is inactive and an item is picked. On later
                    // frames target is active and simply follows the pointer.
                    if (transform.Find("target").gameObject.activeSelf)
                    {
                        // Setting the world position from ScreenToWorldPoint also carries the
                        // camera's z. Rewriting anchoredPosition3D with z = 0 puts the image back
                        // on the canvas plane while keeping x and y.
                        transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                        transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0f);
                    }
                    else
                    {
                        //碰撞检测,检测到才出本来的图片
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                        // A raycast with a zero direction only reports a collider under the
                        // pointer itself. The collider also needs the ticketgame tag and one of
                        // the six item names; anything else is ignored.
                        if (hit.collider != null)
                        {
                            if (hit.collider.gameObject.tag == "ticketgame")
                            {
                                if (hit.collider.gameObject.name == "danger1")
                                {

                                     // Every branch does the same thing apart from the name. The
                                     // sprite and size are copied to target, target is placed over
                                     // the item, and the original is hidden so the item looks
                                     // lifted out of the bag.
                                     currentTarget = "danger1";
                                    transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                    transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;
                                    transform.Find("target").position = hit.collider.transform.position;
                                    transform.Find("target").gameObject.SetActive(true);
                                    hit.collider.gameObject.SetActive(false);
                                }
                                else if (hit.collider.gameObject.name == "danger2")
                                {
                                     currentTarget = "danger2";
                                     transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                    transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;

                                    transform.Find("target").position = hit.collider.transform.position;
                                    transform.Find("target").gameObject.SetActive(true);
                                    hit.collider.gameObject.SetActive(false);
                                }
                                else if (hit.collider.gameObject.name == "danger3")
                                {
                                     currentTarget = "danger3";
                                     transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                    transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;

                                    transform.Find("target").position = hit.collider.transform.position;
                                    transform.Find("target").gameObject.SetActive(true);

                                    hit.collider.gameObject.SetActive(false);
                                }

                                //选中正常物体
                                else if (hit.collider.gameObject.name == "normal1")
                                {

                                    currentTarget = "normal1";
                                    transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                    transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;

                                    transform.Find("target").position = hit.collider.transform.position;
                                    transform.Find("target").gameObject.SetActive(true);
                                    hit.collider.gameObject.SetActive(false);
                                }
                                else if (hit.collider.gameObject.name == "normal2")
                                {
                                    currentTarget = "normal2";
                                    transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                    transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;

                                    transform.Find("target").position = hit.collider.transform.position;
                                    transform.Find("target").gameObject.SetActive(true);
                                    hit.collider.gameObject.SetActive(false);
                                }
                                else if (hit.collider.gameObject.name == "normal3")
                                {

                                    currentTarget = "normal3";
                                    transform.Find("target").GetComponent<Image>().sprite = hit.collider.gameObject.GetComponent<Image>().sprite;
                                    transform.Find("target").GetComponent<RectTransform>().sizeDelta = hit.collider.gameObject.GetComponent<RectTransform>().sizeDelta;

                                    transform.Find("target").position = hit.collider.transform.position;
                                    transform.Find("target").gameObject.SetActive(true);
                                    hit.collider.gameObject.SetActive(false);
                                }
                            }
                           
                        }
                    }
                    
                    

                }
            }

            // The release check sits outside the prompt test, so a release still runs while the
            // help panel is open.
            if (Input.GetMouseButtonUp(0))
            {
                // Target is hidden first in every case. The distance test below still reads its
                // anchoredPosition, which is kept while it is inactive.
                transform.Find("target").gameObject.SetActive(false);

               

                //鼠标抬起，如果是正常物品放回原处，如果是危险物品判断位置
                if (currentTarget.Contains("normal"))
                {
                    // An ordinary item is simply shown again in the bag. currentTarget keeps its
                    // name, so later releases without a new pick take this branch again.
                    transform.Find("security_inspection_machine/screen/bag/normal/" + currentTarget).gameObject.SetActive(true);
                }
                else
                {
                    if (stopgame == false)
                    {
                        // Distance is measured in anchored units from (0, 100). For example, a
                        // drop at (120, 180) gives sqrt(120² + 80²) ≈ 144.2 < 200 and is accepted,
                        // while a drop at (150, 250) gives ≈ 212.1 and is rejected.
                        if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                        {
                            // Input is frozen and target is moved to (500, 500) and hidden.
                            // stopgame then blocks further checks until the fade callback below
                            // resets the state.
                            GameisEnd = true;
                            transform.Find("target").GetComponent<RectTransform>().anchoredPosition = new Vector2(500, 500);
                            transform.Find("target").gameObject.SetActive(false);
                            stopgame = true;

                            AudioManager.instance.PlaySound("correct_prompt");

                            // The slot named after the item under targetPos takes the dragged
                            // sprite and size before it fades in. This lets the accepted item
                            // appear at the drop zone.
                            transform.Find("targetPos/" + currentTarget).GetComponent<RectTransform>().sizeDelta = transform.Find("target").GetComponent<RectTransform>().sizeDelta;
                            transform.Find("targetPos/" + currentTarget).GetComponent<Image>().sprite = transform.Find("target").GetComponent<Image>().sprite;

                            //星星显示一秒后隐藏
                            StartCoroutine(ShowStar());

                            // The rest of the bookkeeping waits for the 1 s fade to full alpha.
                            // currentTarget is still needed inside the callback, so it is cleared
                            // only there.
                            transform.Find("targetPos/" + currentTarget).GetComponent<Image>().DOFade(1, 1f).OnComplete(() =>
                            {
                                // Reparenting under succeedobj takes the slot out of targetPos's
                                // direct children. A later lookup by the same name then misses it,
                                // and the filled slot stays where it is.
                                transform.Find("targetPos/" + currentTarget).SetParent(transform.Find("targetPos/succeedobj"));
                                currentTarget = string.Empty;
                                succeedNum++;

                                // Three dangerous items are placed in each bag, so the third
                                // accepted drop plays the completion sound, shows the blue star,
                                // and fades bg in over 2 s before the object destroys itself.
                                if (succeedNum == 3)
                                {
                                    GameisEnd = true;
                                    AudioManager.instance.PlaySound("game_completion_sound");
                                    transform.Find("star_blue").gameObject.SetActive(true);

                                    transform.Find("bg").GetComponent<Image>().DOFade(1, 2f).OnComplete(() =>
                                    {
                                        gameObject.SetActive(false);
                                        Destroy(gameObject);
                                    });
                                }
                                else
                                {
                                    // Fewer than three drops: both flags are cleared so picking
                                    // and dropping resume.
                                    stopgame = false;
                                    GameisEnd = false;
                                }

                            });
                        }
                        else
                        {

                            // A dangerous item dropped too far away goes back into the bag. The
                            // empty check keeps a release with nothing picked from building a bare
                            // ".../danger/" path.
                            if (currentTarget != string.Empty)
                            {
                                transform.Find("security_inspection_machine/screen/bag/danger/" + currentTarget).gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
               
        }


	}

    /// <summary>
    /// Shows the star for one second as feedback for an accepted drop. It runs alongside the fade
    /// started in Update.
    /// </summary>
    IEnumerator ShowStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        transform.Find("star").gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks the bag and its contents at random and sizes each image and its BoxCollider2D to the
    /// loaded texture, so clicks hit exactly the drawn item. Each texture must exist at its path,
    /// because the as cast yields null and the width read then throws.
    /// </summary>
    private void GameInitialization()
	{
        Texture2D tex= null;
        Texture2D tex2 = null;
        Texture2D tex3 = null;


        //随机选择行李图片
        int bagNum = UnityEngine.Random.Range(1, 7);
         // Random.Range with ints excludes the upper bound, so bagNum is 1 to 6.
         tex= Resources.Load(bagTexpath + bagNum) as Texture2D;
        transform.Find("transfer_station/bag").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);

        transform.Find("transfer_station/bag").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        // The six conveyor bags map in pairs onto three screen images: 1-2 → 1, 3-4 → 2, 5-6 → 3.
        if (bagNum == 1|| bagNum == 2)
        {
             tex = Resources.Load(bagmachineTexpath + 1) as Texture2D;
            transform.Find("security_inspection_machine/screen/bag").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
            transform.Find("security_inspection_machine/screen/bag").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        else if (bagNum == 3 || bagNum == 4)
        {
            tex = Resources.Load(bagmachineTexpath + 2) as Texture2D;
            transform.Find("security_inspection_machine/screen/bag").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
            transform.Find("security_inspection_machine/screen/bag").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        else if (bagNum == 5 || bagNum == 6)
        {
            tex = Resources.Load(bagmachineTexpath + 3) as Texture2D;
            transform.Find("security_inspection_machine/screen/bag").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
            transform.Find("security_inspection_machine/screen/bag").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }


        // Range(1, 6) yields 1 to 5. The two retry loops below redraw until all three numbers
        // differ, giving three distinct picks out of five.
        int item1 = UnityEngine.Random.Range(1, 6);

        //不等于item1
        int item2 = UnityEngine.Random.Range(1, 6);
        while (item2 == item1)
        {
            item2 = UnityEngine.Random.Range(1, 6);
        }

        //不等于item1,item2
        int item3 = UnityEngine.Random.Range(1, 6);
        while (item3 == item1 || item3 == item2)
        {
            item3 = UnityEngine.Random.Range(1, 6);
        }

       
        // The normal sprites use item1..item3 in order, and each sprite is built from the whole
        // texture with a centered pivot.
        tex = Resources.Load(normalTexpath + item1) as Texture2D;
        transform.Find("security_inspection_machine/screen/bag/normal/normal1").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        transform.Find("security_inspection_machine/screen/bag/normal/normal1").GetComponent<BoxCollider2D>().size = new Vector2(tex.width, tex.height);
        transform.Find("security_inspection_machine/screen/bag/normal/normal1").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        tex = Resources.Load(normalTexpath + item2) as Texture2D;
        transform.Find("security_inspection_machine/screen/bag/normal/normal2").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        transform.Find("security_inspection_machine/screen/bag/normal/normal2").GetComponent<BoxCollider2D>().size = new Vector2(tex.width, tex.height);
        transform.Find("security_inspection_machine/screen/bag/normal/normal2").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));


        tex = Resources.Load(normalTexpath + item3) as Texture2D;
        transform.Find("security_inspection_machine/screen/bag/normal/normal3").GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        transform.Find("security_inspection_machine/screen/bag/normal/normal3").GetComponent<BoxCollider2D>().size = new Vector2(tex.width, tex.height);
        transform.Find("security_inspection_machine/screen/bag/normal/normal3").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        // The dangerous sprites reuse the same three numbers, so danger k and normal k always come
        // from the same index k.
        tex2 = Resources.Load(dangerTexpath + item1) as Texture2D;
        transform.Find("security_inspection_machine/screen/bag/danger/danger1").GetComponent<RectTransform>().sizeDelta = new Vector2(tex2.width, tex2.height);
        transform.Find("security_inspection_machine/screen/bag/danger/danger1").GetComponent<BoxCollider2D>().size = new Vector2(tex2.width, tex2.height);
        transform.Find("security_inspection_machine/screen/bag/danger/danger1").GetComponent<Image>().sprite = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), new Vector2(0.5f, 0.5f));

        
        tex3 = Resources.Load(dangerTexpath + item2) as Texture2D;
        transform.Find("security_inspection_machine/screen/bag/danger/danger2").GetComponent<RectTransform>().sizeDelta = new Vector2(tex3.width, tex3.height);
        transform.Find("security_inspection_machine/screen/bag/danger/danger2").GetComponent<BoxCollider2D>().size = new Vector2(tex3.width, tex3.height);
        transform.Find("security_inspection_machine/screen/bag/danger/danger2").GetComponent<Image>().sprite = Sprite.Create(tex3, new Rect(0, 0, tex3.width, tex3.height), new Vector2(0.5f, 0.5f));


        Texture2D tex4 = Resources.Load(dangerTexpath + item3) as Texture2D;
        transform.Find("security_inspection_machine/screen/bag/danger/danger3").GetComponent<RectTransform>().sizeDelta = new Vector2(tex4.width, tex4.height);
        transform.Find("security_inspection_machine/screen/bag/danger/danger3").GetComponent<BoxCollider2D>().size = new Vector2(tex4.width, tex4.height);
        transform.Find("security_inspection_machine/screen/bag/danger/danger3").GetComponent<Image>().sprite = Sprite.Create(tex4, new Rect(0, 0, tex4.width, tex4.height), new Vector2(0.5f, 0.5f));

    }
        


}
