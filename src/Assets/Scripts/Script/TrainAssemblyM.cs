using UnityEngine;
using static GameData;

public class TrainAssemblyM : MonoBehaviour
{
    GameObject gameObject;
    string gamePrefabPath = "TrainAssembly/GamePrefab/";

    // Use this for initialization
    void Start()
    {
        switch (GameData.instance.GetTrainDemandType())
        {
            case TrainDemandType.bullet:
                gameObject = Resources.Load(gamePrefabPath + "bullet") as GameObject;
                break;
            case TrainDemandType.cablecar:
                gameObject = Resources.Load(gamePrefabPath + "cablecar") as GameObject;
                break;
            case TrainDemandType.highspeedrailATB:
                gameObject = Resources.Load(gamePrefabPath + "highspeedtrain") as GameObject;
                break;
            case TrainDemandType.highspeedrailBTA:
                gameObject = Resources.Load(gamePrefabPath + "highspeedtrain") as GameObject;
                break;
            case TrainDemandType.maglevtrain:
                gameObject = Resources.Load(gamePrefabPath + "maglevtrain") as GameObject;
                break;
            case TrainDemandType.monorailtrain:
                gameObject = Resources.Load(gamePrefabPath + "monorailtrain") as GameObject;
                break;
            case TrainDemandType.subway:
                gameObject = Resources.Load(gamePrefabPath + "subway") as GameObject;
                break;
            case TrainDemandType.tram:
                gameObject = Resources.Load(gamePrefabPath + "tram") as GameObject;
                break;
            case TrainDemandType.underseatrain:
                gameObject = Resources.Load(gamePrefabPath + "underseatrain") as GameObject;
                break;
            default:
        break;
}

        gameObject = Instantiate(gameObject);
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
        gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }

}
