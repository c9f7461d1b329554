/*
 * Picks the assembly mini-game prefab that matches the train type stored in GameData and shows it
 * full-screen on the scene's Canvas. Start loads the prefab from Resources by name, clones it,
 * reparents the clone under the Canvas and stretches its RectTransform to fill it.
 */
using UnityEngine;
using static GameData;

public class TrainAssemblyM : MonoBehaviour
{
    GameObject assemblyGame;
    string gamePrefabPath = "TrainAssembly/GamePrefab/";

    // Use this for initialization
    void Start()
    {
        // Each demand type maps to a prefab name under gamePrefabPath; both high-speed rail
        // directions share the "highspeedtrain" prefab.
        switch (GameData.instance.GetTrainDemandType())
        {
            case TrainDemandType.bullet:
                assemblyGame = Resources.Load(gamePrefabPath + "bullet") as GameObject;
                break;
            case TrainDemandType.cablecar:
                assemblyGame = Resources.Load(gamePrefabPath + "cablecar") as GameObject;
                break;
            case TrainDemandType.highspeedrailATB:
                assemblyGame = Resources.Load(gamePrefabPath + "highspeedtrain") as GameObject;
                break;
            case TrainDemandType.highspeedrailBTA:
                assemblyGame = Resources.Load(gamePrefabPath + "highspeedtrain") as GameObject;
                break;
            case TrainDemandType.maglevtrain:
                assemblyGame = Resources.Load(gamePrefabPath + "maglevtrain") as GameObject;
                break;
            case TrainDemandType.monorailtrain:
                assemblyGame = Resources.Load(gamePrefabPath + "monorailtrain") as GameObject;
                break;
            case TrainDemandType.subway:
                assemblyGame = Resources.Load(gamePrefabPath + "subway") as GameObject;
                break;
            case TrainDemandType.tram:
                assemblyGame = Resources.Load(gamePrefabPath + "tram") as GameObject;
                break;
            case TrainDemandType.underseatrain:
                assemblyGame = Resources.Load(gamePrefabPath + "underseatrain") as GameObject;
                break;
            default:
        break;
}

        // The loaded asset is replaced by its scene instance, so from here assemblyGame refers to
        // the live clone, not the prefab.
        assemblyGame = Instantiate(assemblyGame);
        assemblyGame.transform.SetParent(GameObject.Find("Canvas").transform);
        // Zero offsets on both corners stretch the clone to its parent's rect, and unit scale with
        // a zero anchored position undo the scale and offset that SetParent keeps to preserve
        // world placement.
        assemblyGame.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        assemblyGame.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        assemblyGame.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        assemblyGame.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }

}
