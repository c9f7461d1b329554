/*
 * Sets up one round of a grid track puzzle. On Start it picks a random start row and end column,
 * places the start and end markers and the train on the board, puts three obstacles on random
 * cells, and colours the train from one of four texture folders. The chosen cells stay in fields,
 * and other scripts read them through the two getters. Start must run the position step before the
 * tip logic, because the tip's target depends on beginNum. On the first levels a hint pointer is
 * shown, and the first click hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PuzzlegameM : MonoBehaviour {
    /// <summary>
    /// Start row on the board, 2 to 4, set in GenerateGamePos; it also picks the tip's target.
    /// </summary>
    private int beginNum;
    /// <summary>
    /// End column on the board, 4 to 8, set in GenerateGamePos.
    /// </summary>
    private int endNum;
    /// <summary>
    /// Cell size in UI units; positions advance 94 units per cell (98 less 4), see GenerateGamePos.
    /// </summary>
    private Vector2 cellSize = new Vector2 (98f, 98f);


    /// <summary>
    /// Grid cells of the obstacles, in the order stone, plant, pool.
    /// </summary>
    private List<Vector2> obstaclePos = new List<Vector2> ();
    private Texture2D trainbg;
    /// <summary>
    /// Resources folder for train textures; GenerateTrainBG appends a colour subfolder to this
    /// field itself.
    /// </summary>
    private string trainbgTexPath = "TrackGame/trainbg/";
    void Start () {
        // Order matters: beginNum must be set here before the tip switch below reads it.
        GenerateGamePos ();
        GenerateObstacles ();
        GenerateTrainBG ();

        // The return button hides the panel, shows an interstitial ad tagged "homepage", then
        // destroys this object.
        transform.Find ("btn_return").GetComponent<Button> ().onClick.AddListener (() => {
            gameObject.SetActive (false);
            ADManager.instance.ShowInterstitialVideoAd("homepage");
            Object.Destroy(this.gameObject);
        });


        // The hint shows only when tips are on and a matching track prefab sits beside this panel;
        // the two branches differ only in which TipsManager level flag they read.
        if (TipsManager.instance.GetisShowTips()) {
            if (transform.parent.Find ("highspeedrailATB(Clone)") || transform.parent.Find ("subway(Clone)")) {
                if (TipsManager.instance.Getlevel1trackgame ()) {
                    transform.Find ("tip").gameObject.SetActive (true);
                    // The tip moves from its layout position to the start row over 2 seconds and
                    // restarts forever; beginNum 2, 3 and 4 give y -30, 50 and 140, and any other
                    // value leaves it still.
                    switch (beginNum) {
                        case 2:
                            transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330f, -30f), 2)
                                .SetLoops (-1, LoopType.Restart);
                            break;
                        case 3:
                            transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330f, 50f), 2)
                                .SetLoops (-1, LoopType.Restart);
                            break;
                        case 4:
                            transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330f, 140f), 2)
                                .SetLoops (-1, LoopType.Restart);
                            break;
                        default:
                            break;
                    }

                }
            } else if (transform.parent.Find ("highspeedrailBTA(Clone)") ||
                transform.parent.Find ("maglevtrain(Clone)")) {

                if (TipsManager.instance.Getlevel2trackgame ()) {
                    transform.Find ("tip").gameObject.SetActive (true);
                    switch (beginNum) {
                        case 2:
                            transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330f, -30f), 2)
                                .SetLoops (-1, LoopType.Restart);
                            break;
                        case 3:
                            transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330f, 50f), 2)
                                .SetLoops (-1, LoopType.Restart);
                            break;
                        case 4:
                            transform.Find ("tip").GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330f, 140f), 2)
                                .SetLoops (-1, LoopType.Restart);
                            break;
                        default:
                            break;
                    }
                }
            }
        }



    }

    /// <summary>
    /// begin在第2到4格之间随机，end在第4到8格之间随机
    /// </summary>
    private void GenerateGamePos () {
        float yPos = 0f;
        float xPos = 0f;

        // Random.Range with ints excludes the upper bound, so begin is 2 to 4 and end is 4 to 8.
        beginNum = Random.Range (2, 5);
        endNum = Random.Range (4, 9);

        // Cell n maps to 49(2n+1) - 4n, which is 94n + 49, so a beginNum of 3 gives y 331.
        yPos = cellSize.y / 2f * (beginNum * 2f + 1) - beginNum * 4;
        xPos = cellSize.x / 2f * (endNum * 2f + 1) - endNum * 4;

        // Begin markers keep their x and move only vertically; end markers keep their y and move
        // only horizontally.
        transform.Find ("boardbg/bg_begin").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (transform.Find ("boardbg/bg_begin").GetComponent<RectTransform> ().anchoredPosition.x, yPos);
        transform.Find ("boardbg/point_begin").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (transform.Find ("boardbg/point_begin").GetComponent<RectTransform> ().anchoredPosition.x, yPos);

        transform.Find ("boardbg/bg_end").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (xPos, transform.Find ("boardbg/bg_end").GetComponent<RectTransform> ().anchoredPosition.y);
        transform.Find ("boardbg/point_end").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (xPos, transform.Find ("boardbg/point_end").GetComponent<RectTransform> ().anchoredPosition.y);

        // The train sits at the begin marker's x, 25 units above its row; the move above left
        // bg_begin's x unchanged.
        transform.Find ("boardbg/train").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (transform.Find ("boardbg/bg_begin").GetComponent<RectTransform> ().anchoredPosition.x, yPos +
                25f);
    }

    /// <summary>
    /// 生成三个障碍物点位,位置随机生成
    /// </summary>
    private void GenerateObstacles () {
        // Cleared first so the list holds exactly this round's three obstacles.
        obstaclePos.Clear ();
        // Columns 1 to 8 are redrawn until all three differ, so no two obstacles share a column;
        // rows 1 to 4 are drawn independently and may repeat.
        int xStone = Random.Range (1, 9);
        int xPool = Random.Range (1, 9);
        while (xPool == xStone) {
            xPool = Random.Range (1, 9);
        }
        int xPlant = Random.Range (1, 9);
        while (xPlant == xPool || xPlant == xStone) {
            xPlant = Random.Range (1, 9);
        }
        int yStone = Random.Range (1, 5);
        int yPool = Random.Range (1, 5);
        int yPlant = Random.Range (1, 5);
        // List order is stone, plant, pool; the indexes below and readers of GetObstaclesNum rely
        // on it.
        obstaclePos.Add (new Vector2 (xStone, yStone));
        obstaclePos.Add (new Vector2 (xPlant, yPlant));
        obstaclePos.Add (new Vector2 (xPool, yPool));
        // Same 94n + 49 mapping as GenerateGamePos on both axes; for example, cell (2, 1) lands at
        // (237, 143).
        transform.Find ("boardbg/stone").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (cellSize.x / 2f * (obstaclePos[0].x * 2 + 1) - obstaclePos[0].x * 4,
                cellSize.y / 2f * (obstaclePos[0].y * 2 + 1f) - obstaclePos[0].y * 4);
        transform.Find ("boardbg/plant").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (cellSize.x / 2f * (obstaclePos[1].x * 2 + 1) - obstaclePos[1].x * 4,
                cellSize.y / 2f * (obstaclePos[1].y * 2 + 1) - obstaclePos[1].y * 4);
        transform.Find ("boardbg/pool").GetComponent<RectTransform> ().anchoredPosition =
            new Vector2 (cellSize.x / 2f * (obstaclePos[2].x * 2 + 1) - obstaclePos[2].x * 4,
                cellSize.y / 2f * (obstaclePos[2].y * 2 + 1) - obstaclePos[2].y * 4);
    }

    /// <summary>
    /// Returns the field itself, not a copy, and it holds grid cells rather than UI positions.
    /// </summary>
    public List<Vector2> GetObstaclesNum () {
        return obstaclePos;
    }

    /// <summary>
    /// Packs the end column as x and the begin row as y.
    /// </summary>
    public Vector2 GetRandomStartandEndPos () {
        return new Vector2 (endNum, beginNum);
    }

    /// <summary>
    /// 生成火车背景
    /// </summary>
    private void GenerateTrainBG () {
        // The int range 0 to 3 picks one of four colour folders, so the default case is not
        // reached.
        int index = Random.Range (0, 4);
        switch (index) {
            case 0:
                trainbgTexPath += "blue/";
                break;
            case 1:
                trainbgTexPath += "purple/";
                break;
            case 2:
                trainbgTexPath += "red/";
                break;
            case 3:
                trainbgTexPath += "yellow/";
                break;
            default:
                break;
        }
        // Left and right share the "right" texture, and up and down share "up"; each sprite covers
        // the whole texture with a centred pivot.
        trainbg = Resources.Load (trainbgTexPath + "right") as Texture2D;
        transform.Find ("boardbg/train/train_right").GetComponent<Image> ().sprite =
            Sprite.Create (trainbg, new Rect (0, 0, trainbg.width, trainbg.height), new Vector2 (0.5f, 0.5f));

        transform.Find ("boardbg/train/train_left").GetComponent<Image> ().sprite =
            Sprite.Create (trainbg, new Rect (0, 0, trainbg.width, trainbg.height), new Vector2 (0.5f, 0.5f));

        trainbg = Resources.Load (trainbgTexPath + "up") as Texture2D;
        transform.Find ("boardbg/train/train_up").GetComponent<Image> ().sprite =
            Sprite.Create (trainbg, new Rect (0, 0, trainbg.width, trainbg.height), new Vector2 (0.5f, 0.5f));

        transform.Find ("boardbg/train/train_down").GetComponent<Image> ().sprite =
            Sprite.Create (trainbg, new Rect (0, 0, trainbg.width, trainbg.height), new Vector2 (0.5f, 0.5f));

    }

    /// <summary>
    /// Any left mouse press or tap stops the tip's looping tween and hides it, whether or not the
    /// tip was showing.
    /// </summary>
    private void Update () {
        if (Input.GetMouseButtonDown (0)) {
            transform.Find ("tip").GetComponent<RectTransform> ().DOKill ();
            transform.Find ("tip").gameObject.SetActive (false);
        }
    }

}
