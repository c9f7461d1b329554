using UnityEngine;

public class DriveGameM : MonoBehaviour
{
    private GameObject gameObject;
    private string gamePrefabPath = "DriveGame/GamePrefab/";
	void Start () {
		switch(GameData.instance.GetTrainDemandType())
        {
            case GameData.TrainDemandType.bullet:
                gameObject = Resources.Load(gamePrefabPath + "bullet") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "bullet";
                break;
            case GameData.TrainDemandType.highspeedrailATB:
                gameObject = Resources.Load(gamePrefabPath + "highspeedrail") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "highspeedrail";
                break;
            case GameData.TrainDemandType.highspeedrailBTA:
                gameObject = Resources.Load(gamePrefabPath + "highspeedrail") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "highspeedrail";
                break;
            case GameData.TrainDemandType.maglevtrain:
                gameObject = Resources.Load(gamePrefabPath + "maglevtrain") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "maglevtrain";
                break;
            case GameData.TrainDemandType.monorailtrain:
                gameObject = Resources.Load(gamePrefabPath + "monorailtrain") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "monorailtrain";
                break;
            case GameData.TrainDemandType.subway:
                gameObject = Resources.Load(gamePrefabPath + "subway") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "subway";
                break;
            case GameData.TrainDemandType.tram:
                gameObject = Resources.Load(gamePrefabPath + "tram") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "tram";
                break;
            case GameData.TrainDemandType.underseatrain:
                gameObject = Resources.Load(gamePrefabPath + "underseatrain") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "underseatrain";
                break;
            case GameData.TrainDemandType.ICEtrain:
                gameObject = Resources.Load(gamePrefabPath + "icetrain") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "icetrain";
                break;
            case GameData.TrainDemandType.steamtrain:
                gameObject = Resources.Load(gamePrefabPath + "steamtrain") as GameObject;
                gameObject = Instantiate(gameObject);
                gameObject.name = "steamtrain";
                break;
        }
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
        gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        gameObject.transform.localScale = new Vector3(1,1,1);
        gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
}
