/*
 * Scrolls four stacked track pieces downward at MoveSpeed units per second and wraps each one back
 * to the top, giving an endless track. ICEtrainM sets the speed through SetCurrentSpeed, and a
 * speed of 0 halts the scrolling.
 */
using UnityEngine;

public class TrackController : MonoBehaviour
{

    /// <summary>
    /// Units per second the pieces move down. Any value set in the Inspector is replaced whenever
    /// SetCurrentSpeed is called.
    /// </summary>
    public float MoveSpeed = 20;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // All four pieces move before any wrap check, so each wrapped piece is placed against its
        // neighbour's position for this frame.
        transform.Find("part0").GetComponent<RectTransform>().Translate(new Vector3(0, -1, 0) * MoveSpeed * Time.deltaTime, Space.Self);
        transform.Find("part1").GetComponent<RectTransform>().Translate(new Vector3(0, -1, 0) * MoveSpeed * Time.deltaTime, Space.Self);
        transform.Find("part2").GetComponent<RectTransform>().Translate(new Vector3(0, -1, 0) * MoveSpeed * Time.deltaTime, Space.Self);
        transform.Find("part3").GetComponent<RectTransform>().Translate(new Vector3(0, -1, 0) * MoveSpeed * Time.deltaTime, Space.Self);

        // A piece that falls below -768 is moved to 768 above the piece it follows in the cycle
        // part3, part0, part1, part2, which keeps the pieces 768 apart. For example, at speed 100
        // and 60 fps, part0 at -767 moves to about -768.7 and jumps above part3. With a negative
        // speed the pieces rise and none wrap.
        if (transform.Find("part0").GetComponent<RectTransform>().anchoredPosition.y < -768)
        {
            transform.Find("part0").GetComponent<RectTransform>().anchoredPosition = transform.Find("part3").GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 768);
        }

        if (transform.Find("part1").GetComponent<RectTransform>().anchoredPosition.y < -768)
        {
            transform.Find("part1").GetComponent<RectTransform>().anchoredPosition = transform.Find("part0").GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 768);
        }

        if (transform.Find("part2").GetComponent<RectTransform>().anchoredPosition.y < -768)
        {
            transform.Find("part2").GetComponent<RectTransform>().anchoredPosition = transform.Find("part1").GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 768);
        }

        if (transform.Find("part3").GetComponent<RectTransform>().anchoredPosition.y < -768)
        {
            transform.Find("part3").GetComponent<RectTransform>().anchoredPosition = transform.Find("part2").GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 768);
        }
    }

    public void SetCurrentSpeed(float speed)
    {
        MoveSpeed = speed;
    }
}
