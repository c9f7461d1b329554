/*
 * Builds the horizontal strip of road prefabs for the Christmas game, along with the animation
 * name lists that ChristmasGameC reads. Awake adds five rounds, each made of two or three random
 * plain road segments followed by one character road. Every new instance is placed at 1136 units
 * times its child index. Each road appends two names to carAnimation, one for each 568-unit
 * half-road step, and a character road appends its character name and then "normal". The gift list
 * is derived from the car list afterwards, so both are complete before any Start reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GenerateRoadM : MonoBehaviour
{
    private float distance;
    private GameObject road;
    private string roadprefabPath = "ChristmasGame/roadprefab/";
    /// <summary>
    /// Index of the newest child, times 1136 gives its x, so each road sits right after the one
    /// before.
    /// </summary>
    private int CurrentRoadNum = 2;
    /// <summary>
    /// Two entries per road, in the order the roads sit along the strip.
    /// </summary>
    private List<string> carAnimation = new List<string>();
    private List<string> cargiftAnimation = new List<string>();

    private void Awake()
    {
        // Five rounds, one per character road, in a fixed order: whiteboy, whitegirl, browngirl,
        // blackboy, kolaboy.
        for (int i = 0; i < 5; i++)
        {
            GenerateRoad();

            switch (i)
            {
                case 0:
                    road = Resources.Load(roadprefabPath + "whiteboyroad") as GameObject;
                    carAnimation.Add("whiteboy");
                    break;

                case 1:
                    road = Resources.Load(roadprefabPath + "whitegirlroad") as GameObject;
                    carAnimation.Add("whitegirl");
                    break;

                case 2:
                    road = Resources.Load(roadprefabPath + "browngirlroad") as GameObject;
                    carAnimation.Add("browngirl");
                    break;

                case 3:
                    road = Resources.Load(roadprefabPath + "blackboyroad") as GameObject;
                    carAnimation.Add("blackboy");
                    break;

                case 4:
                    road = Resources.Load(roadprefabPath + "kolaroad") as GameObject;
                    carAnimation.Add("kolaboy");
                    break;
            }

            // Instantiate names the copy with a "(Clone)" suffix, and the lookup paths in
            // ChristmasGameC use that name.
            road = Instantiate(road);
            road.transform.SetParent(transform);
            road.transform.localScale = new Vector3(1, 1, 1);
            // With no other children, this is the new road's index: if round one drew two
            // segments, the whiteboy road is child 2 and sits at x 2272.
            CurrentRoadNum = transform.childCount - 1;
            road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);
            // Name for the character road's second half.
            carAnimation.Add("normal");
        }

        // Copies carAnimation, but after each "low2" writes "low3" in place of the next entry and
        // skips it, so both lists keep the same length and indexes; for example, low1, low2,
        // normal, normal becomes low1, low2, low3, normal.
        for (int i = 0; i < carAnimation.Count; i++)
        {
            if (carAnimation[i] == "low2")
            {
                cargiftAnimation.Add("low2");
                cargiftAnimation.Add("low3");
                i++;
            }
            else
            if (carAnimation[i] == "high2")
            {
                cargiftAnimation.Add("high2");
                cargiftAnimation.Add("high3");
                i++;
            }
            else
            {
                cargiftAnimation.Add(carAnimation[i]);
            }
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Appends two or three plain segments after the last child, chosen from road0, road1 and
    /// road2, and adds each segment's pair of names: road0 gives low1, low2; road1 gives normal,
    /// normal; road2 gives cave, cave.
    /// </summary>
    private void GenerateRoad()
    {
        // The integer Random.Range leaves out the maximum, so this gives 2 or 3 segments.
        int roadCount = Random.Range(2, 4);

        // Three segments use road0, road1 and road2 once each; the first is random, and the
        // possible orders are 0 then 1 or 2, 1 then 0 then 2, or 2 then 0 or 1, with the type not
        // yet used coming last.
        if (roadCount == 3)
        {
            int roadtype = Random.Range(0, 3);
            road = Resources.Load(roadprefabPath + "road" + roadtype) as GameObject;
            road = Instantiate(road);
            road.transform.SetParent(transform);
            road.transform.localScale = new Vector3(1, 1, 1);
            CurrentRoadNum = transform.childCount - 1;
            road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

            if (roadtype == 0)
            {
                carAnimation.Add("low1");
                carAnimation.Add("low2");
                // After road0 comes road1 or road2; the branch below adds the one left over.
                roadtype = Random.Range(1, 3);

                road = Resources.Load(roadprefabPath + "road" + roadtype) as GameObject;
                road = Instantiate(road);
                road.transform.SetParent(transform);
                road.transform.localScale = new Vector3(1, 1, 1);
                CurrentRoadNum = transform.childCount - 1;
                road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                if (roadtype == 1)
                {
                    carAnimation.Add("normal");
                    carAnimation.Add("normal");

                    road = Resources.Load(roadprefabPath + "road2") as GameObject;
                    road = Instantiate(road);
                    road.transform.SetParent(transform);
                    road.transform.localScale = new Vector3(1, 1, 1);
                    CurrentRoadNum = transform.childCount - 1;
                    road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                    carAnimation.Add("cave");
                    carAnimation.Add("cave");
                }
                else
                if (roadtype == 2)
                {
                    carAnimation.Add("cave");
                    carAnimation.Add("cave");
                    road = Resources.Load(roadprefabPath + "road1") as GameObject;
                    road = Instantiate(road);
                    road.transform.SetParent(transform);
                    road.transform.localScale = new Vector3(1, 1, 1);
                    CurrentRoadNum = transform.childCount - 1;
                    road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                    carAnimation.Add("normal");
                    carAnimation.Add("normal");
                }
            }
            else
            if (roadtype == 1)
            {
                carAnimation.Add("normal");
                carAnimation.Add("normal");

                road = Resources.Load(roadprefabPath + "road0") as GameObject;
                road = Instantiate(road);
                road.transform.SetParent(transform);
                road.transform.localScale = new Vector3(1, 1, 1);
                CurrentRoadNum = transform.childCount - 1;
                road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                carAnimation.Add("low1");
                carAnimation.Add("low2");

                road = Resources.Load(roadprefabPath + "road2") as GameObject;
                road = Instantiate(road);
                road.transform.SetParent(transform);
                road.transform.localScale = new Vector3(1, 1, 1);
                CurrentRoadNum = transform.childCount - 1;
                road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                carAnimation.Add("cave");
                carAnimation.Add("cave");
            }
            else
            if (roadtype == 2)
            {
                carAnimation.Add("cave");
                carAnimation.Add("cave");
                // After a leading road2 comes road0 or road1; the branch below adds the one left
                // over.
                roadtype = Random.Range(0, 2);

                road = Resources.Load(roadprefabPath + "road" + roadtype) as GameObject;
                road = Instantiate(road);
                road.transform.SetParent(transform);
                road.transform.localScale = new Vector3(1, 1, 1);
                CurrentRoadNum = transform.childCount - 1;
                road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                if (roadtype == 0)
                {
                    carAnimation.Add("low1");
                    carAnimation.Add("low2");

                    road = Resources.Load(roadprefabPath + "road1") as GameObject;
                    road = Instantiate(road);
                    road.transform.SetParent(transform);
                    road.transform.localScale = new Vector3(1, 1, 1);
                    CurrentRoadNum = transform.childCount - 1;
                    road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                    carAnimation.Add("normal");
                    carAnimation.Add("normal");
                }
                else
                if (roadtype == 1)
                {
                    carAnimation.Add("normal");
                    carAnimation.Add("normal");

                    road = Resources.Load(roadprefabPath + "road0") as GameObject;
                    road = Instantiate(road);
                    road.transform.SetParent(transform);
                    road.transform.localScale = new Vector3(1, 1, 1);
                    CurrentRoadNum = transform.childCount - 1;
                    road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

                    carAnimation.Add("low1");
                    carAnimation.Add("low2");
                }
            }
        }
        else
        {
            // Two segments: the first is any of the three types, and the second is road1 or road2,
            // redrawn until it differs from the first, so road0 can only come first.
            int roadtype = Random.Range(0, 3);
            int roadtype2 = Random.Range(1, 3);

            // Ends quickly: if roadtype is 0 any draw passes, and otherwise each draw has an even
            // chance of giving the other value.
            while (roadtype2 == roadtype)
            {
                roadtype2 = Random.Range(1, 3);
            }

            road = Resources.Load(roadprefabPath + "road" + roadtype) as GameObject;
            road = Instantiate(road);
            road.transform.SetParent(transform);
            road.transform.localScale = new Vector3(1, 1, 1);
            CurrentRoadNum = transform.childCount - 1;
            road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

            if (roadtype == 0)
            {
                carAnimation.Add("low1");
                carAnimation.Add("low2");
            }
            else
            if (roadtype == 3)
            {
                carAnimation.Add("high1");
                carAnimation.Add("high2");
            }
            else
            if (roadtype == 1)
            {
                carAnimation.Add("normal");
                carAnimation.Add("normal");
            }
            else
            if (roadtype == 2)
            {
                carAnimation.Add("cave");
                carAnimation.Add("cave");
            }

            road = Resources.Load(roadprefabPath + "road" + roadtype2) as GameObject;
            road = Instantiate(road);
            road.transform.SetParent(transform);
            road.transform.localScale = new Vector3(1, 1, 1);
            CurrentRoadNum = transform.childCount - 1;
            road.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(CurrentRoadNum * 1136, 0, 0);

            if (roadtype2 == 0)
            {
                carAnimation.Add("low1");
                carAnimation.Add("low2");
            }
            else
            if (roadtype2 == 3)
            {
                carAnimation.Add("high1");
                carAnimation.Add("high2");
            }
            else
            if (roadtype2 == 1)
            {
                carAnimation.Add("normal");
                carAnimation.Add("normal");
            }
            else
            if (roadtype2 == 2)
            {
                carAnimation.Add("cave");
                carAnimation.Add("cave");
            }
        }
    }

    /// <summary>
    /// Returns the list itself, not a copy, filled in Awake.
    /// </summary>
    public List<string> GetcarAnimationStr()
    {
        return carAnimation;
    }

    /// <summary>
    /// Returns the list itself, not a copy, built from carAnimation at the end of Awake.
    /// </summary>
    public List<string> GetCarGiftAnimationStr()
    {
        return cargiftAnimation;
    }
}
