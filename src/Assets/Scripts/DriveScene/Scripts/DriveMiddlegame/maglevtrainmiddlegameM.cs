/*
 * Plays a short boarding task: a random passenger from five is loaded, the train slides to x -130
 * and its door fades in, and only then does Update accept dragging. Dropping the passenger close
 * enough to bg_up stops input, flashes a star, sends the train off to x 1650 and destroys this
 * object after calling SetDetectRay on the sibling maglevtrain; a miss resets the passenger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class maglevtrainmiddlegameM : MonoBehaviour
{
    /// <summary>
    /// Start maps Random.Range(0, 5), giving 0 to 4, onto these members by position, and each name
    /// doubles as a texture file name and an Animator state name.
    /// </summary>
    private enum personType { blackboy, kolaboy, kolagirl, whiteboy,browngirl }
    private bool GameisBegin;
    private Texture2D personTex;
    private Vector2 targetfinalPos = Vector2.zero;
    private Vector2 targetPos = Vector2.zero;
    private float distanceThreshold = 200f;
    private Vector2 initializedPos = Vector2.zero;

    private string personTexPath = "DriveMiddlegame/personbg/";
    private string randomPerson = string.Empty;

    void Start()
    {
        AudioManager.instance.PlaySound("train_arrival_sound");
        int personRandomIndex = Random.Range(0, 5);
        randomPerson = ((personType)personRandomIndex).ToString();
        personTex = Resources.Load(personTexPath + randomPerson) as Texture2D;
        transform.Find("target").GetComponent<Image>().sprite = Sprite.Create(
            personTex,
            new Rect(0, 0, personTex.width, personTex.height),
            new Vector2(0.5f, 0.5f)
        );
        transform.Find("target").GetComponent<RectTransform>().sizeDelta = new Vector2(personTex.width, personTex.height);
        // The drop spot is read once here, so moving bg_up later does not change the target.
        targetPos = transform.Find("bg_up").GetComponent<RectTransform>().anchoredPosition;
        initializedPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
        transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(-130f, 3f).OnComplete(() =>
        {
            transform.Find("train/door").GetComponent<Image>().DOFade(1, 1f).OnComplete(() =>
            {
                // Set only after the train has arrived and the door has faded in, so dragging
                // starts about 4 s after Start.
                GameisBegin = true;
            });
        });
        transform.Find("target").GetComponent<Animator>().enabled = true;
        transform.Find("target").GetComponent<Animator>().CrossFade(randomPerson, 0.01f);
    }
    void Update()
    {
        if (GameisBegin)
        {
            if (Input.GetMouseButton(0))
            {
                // A zero-length ray from the cursor's world point acts as a hit test at that
                // point.
                RaycastHit2D raycast = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (raycast.collider != null)
                {
                    if (raycast.collider.gameObject.tag == "ticketgame" && raycast.collider.gameObject.name == "target")
                    {
                        transform.Find("target").GetComponent<Animator>().CrossFade(randomPerson + "2", 0.01f);
                        // Setting the world position may bring in the camera's z; the next lines
                        // keep anchored x and y and set local z back to 0.
                        transform.Find("target").transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        targetfinalPos = transform.Find("target").GetComponent<RectTransform>().anchoredPosition;
                        transform.Find("target").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(targetfinalPos.x, targetfinalPos.y, 0);
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Example: passenger at (60, 80) with bg_up at (0, 0) is 100 away and boards; at
                // (150, 150) it is about 212 away and snaps back.
                if (Vector2.Distance(transform.Find("target").GetComponent<RectTransform>().anchoredPosition, targetPos) < distanceThreshold)
                {
                    GameisBegin = false;
                    transform.Find("star").transform.position = new Vector3(transform.Find("target").transform.position.x, transform.Find("target").transform.position.y, 0f);
                    StartCoroutine(showStar());
                    AudioManager.instance.PlaySound("correct_prompt");
                    transform.Find("target").gameObject.SetActive(false);
                    // Exit order: door fades out over 1 s, then the train accelerates to x 1650
                    // over 3 s, and only then is this object torn down.
                    transform.Find("train/door").GetComponent<Image>().DOFade(0, 1f).OnComplete(() =>
                    {
                        AudioManager.instance.PlaySound("track_train_sound");
                        transform.Find("train").GetComponent<RectTransform>().DOAnchorPosX(1650f, 3f).SetEase(Ease.InCubic).OnComplete(() =>
                        {
                            Camera.main.orthographic = false;
                            gameObject.SetActive(false);
                            Destroy(gameObject);
                            // Destroy takes effect at the end of the frame, so transform.parent is
                            // still reachable for this call to the sibling maglevtrain.
                            transform.parent.transform.Find("maglevtrain").GetComponent<maglevtrainM>().SetDetectRay();
                        });
                    });
                }
                else
                {
                    // On a miss the idle state and start position return and GameisBegin stays
                    // true, allowing another attempt.
                    transform.Find("target").GetComponent<Animator>().CrossFade(randomPerson, 0.01f);
                    transform.Find("target").GetComponent<RectTransform>().anchoredPosition = initializedPos;
                }
            
            }
        }
    }
    IEnumerator showStar()
    {
        transform.Find("star").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.Find("star").gameObject.SetActive(false);
    }
}
