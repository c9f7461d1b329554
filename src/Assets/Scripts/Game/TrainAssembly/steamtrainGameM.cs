/*
 * A two-step drag-and-drop game: while the mouse is held, the "target" child follows the pointer,
 * and on release near the "cover" position a target that carries visible coal is emptied into the
 * fire. Each delivery fades in one "coal_fire" image and briefly switches the "fire" animator to
 * its big state. The second delivery sets GameisEnd, which stops all input handling, and starts a
 * fade chain. The chain ends by destroying this object and calling SetDetectRay on the sibling
 * "steamtrain". A looping hint tween on "tip" runs until the first press and restarts after the
 * first delivery.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class steamtrainGameM : MonoBehaviour
{
    /// <summary>
    /// Anchored position of "cover", captured once in Start; every release is measured against it.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;
    private Vector2 finaltarget = Vector2.zero;
    /// <summary>
    /// Distance in anchored-position units; a release counts only when the distance is strictly
    /// below this value.
    /// </summary>
    public int distanceThreshold = 300;
    private string currentTarget = string.Empty;
    /// <summary>
    /// Set on the second delivery; once true, Update ignores all mouse input for the rest of this
    /// object's life.
    /// </summary>
    private bool GameisEnd = false;
    /// <summary>
    /// Number of coal deliveries so far; it selects "coal_fire1" and then "coal_fire2", and
    /// reaching 2 ends the game.
    /// </summary>
    private int totalNum = 0;
    // Start is called before the first frame update
    void Start()
    {
        targetPos = transform.Find("cover").GetComponent<RectTransform>().anchoredPosition;
        // The tip is shown only when tips are enabled and one of the two level flags is set; both
        // branches start the same animation.
        if(TipsManager.instance.GetisShowTips())
        {
            if(TipsManager.instance.Getlevel1coalgame())
            {
                transform.Find("tip").gameObject.SetActive(true);
                // Moves the tip from where it stands to (40,-175) over 1.5 s, jumping back and
                // repeating forever at a constant speed.
                transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(40,-175),1.5f).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
            }
            else if(TipsManager.instance.Getlevel2coalgame())
            {
                transform.Find("tip").gameObject.SetActive(true);
                transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(40,-175),1.5f).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(!GameisEnd)
        {
            if(Input.GetMouseButton(0))
            {
                // Alpha is set to zero instead of deactivating the object, so the tip can be made
                // visible again after the first delivery; the tween is killed on every held frame.
                transform.Find("tip").GetComponent<Image>().color = new Color32(255,255,255,0);
                transform.Find("tip").GetComponent<RectTransform>().DOKill();
                if(transform.Find("target").gameObject.activeSelf)
                {
                    // ScreenToWorldPoint carries the camera's z, so the next two lines keep the
                    // resulting x/y and force z to 0 to keep the image on the canvas plane.
                    transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    finaltarget = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D =  new Vector3(finaltarget.x,finaltarget.y,0);
                }
            }
            if(Input.GetMouseButtonUp(0))
            {
                // The (200,200) offset is removed before the comparison. Example: target at
                // (500,400) and cover at (250,150) gives (300,200) against (250,150), a distance
                // of about 70.7, which is below 300. Any near release plays the boiler sound, but
                // only one with visible coal counts.
                if(Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition-new Vector2(200,200),targetPos)<distanceThreshold)
                        {
                            AudioManager.instance.PlaySound("coal_boiler_sound");
                            if(transform.Find("target/coal").gameObject.activeSelf)
                            {
                                transform.Find("target/coal").gameObject.SetActive(false);
                                StartCoroutine(showbigFire());
                                totalNum++;
                                // totalNum is incremented first, so the names found are
                                // "coal_fire1" and then "coal_fire2"; each fades to full opacity
                                // over 1 s.
                                transform.Find("coal_fire"+totalNum).GetComponent<Image>().DOFade(1,1);
                                AudioManager.instance.PlaySound("flame_burning_sound");
                                if(totalNum==2)
                                {
                                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition=new Vector2(250,-195);
                                        GameisEnd=true;
                                        // Fades "bg" in over 2 s, then shows the star and fades
                                        // "cover" over 3 s, then restores the perspective camera.
                                        // Destroy only takes effect at the end of the frame, so
                                        // transform.parent is still reachable on the last line.
                                        transform.Find("bg").GetComponent<Image>().DOFade(1,2).OnComplete(() => {
                                        AudioManager.instance.PlaySound("correct_prompt");
                                        transform.Find("star_blue").gameObject.SetActive(true);
                                        transform.Find("cover").GetComponent<Image>().DOFade(1,3).OnComplete(() => {
                                            Camera.main.orthographic = false;
                                            gameObject.SetActive(false);
                                            Destroy(gameObject);
                                            transform.parent.Find("steamtrain").GetComponent<steamtrainM>().SetDetectRay();
                                        });
                                        });
                                }
                                else
                                {
                                    // After the first delivery, the tip is made opaque again and
                                    // restarted from the "coal" position to show the next move.
                                    transform.Find("tip").GetComponent<Image>().color = new Color32(255,255,255,255);
                                    transform.Find("tip").GetComponent<RectTransform>().anchoredPosition=transform.Find("coal").GetComponent<RectTransform>().anchoredPosition;
                                    transform.Find("tip").GetComponent<RectTransform>().DOAnchorPos(new Vector2(40,-175),1.5f).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
                                }
                            }
                        }
            }
        }
    }
    /// <summary>
    /// Cross-fades "fire" to "fire_big" over 0.1 s, and after 2 s fades it back to "fire_small".
    /// </summary>
    IEnumerator showbigFire()
    {
        transform.Find("fire").GetComponent<Animator>().CrossFade("fire_big",0.1f);
        yield return new WaitForSeconds(2);
        transform.Find("fire").GetComponent<Animator>().CrossFade("fire_small",0.1f);
    }
}
