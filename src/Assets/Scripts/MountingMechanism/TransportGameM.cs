using UnityEngine;
using UnityEngine.UI;

public class TransportGameM : MonoBehaviour {
    private GameObject gameObject;
    private string gamePrefabPath = "TransportGame/GamePrefabs/";
    void Start () {
        AudioManager.instance.PlayGameBgMusic ();
        switch (GameData.instance.GetTransportDemandType ()) {
            case GameData.TransportDemandType.car:
                gameObject = Resources.Load (gamePrefabPath + "carTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "carTransport";
                break;
            case GameData.TransportDemandType.coal:
                gameObject = Resources.Load (gamePrefabPath + "coalTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "coalTransport";
                break;
            case GameData.TransportDemandType.food:
                gameObject = Resources.Load (gamePrefabPath + "foodTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "foodTransport";
                break;
            case GameData.TransportDemandType.fruit:
                gameObject = Resources.Load (gamePrefabPath + "fruitTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "fruitTransport";
                break;
            case GameData.TransportDemandType.horse:
                gameObject = Resources.Load (gamePrefabPath + "horseTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "horseTransport";
                break;
            case GameData.TransportDemandType.lion:
                gameObject = Resources.Load (gamePrefabPath + "lionTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "lionTransport";
                break;
            case GameData.TransportDemandType.milk:
                gameObject = Resources.Load (gamePrefabPath + "milkTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "milkTransport";
                break;
            case GameData.TransportDemandType.oil:
                gameObject = Resources.Load (gamePrefabPath + "oilTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "oilTransport";
                break;
            case GameData.TransportDemandType.panda:
                gameObject = Resources.Load (gamePrefabPath + "pandaTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "pandaTransport";
                break;
            case GameData.TransportDemandType.wood:
                gameObject = Resources.Load (gamePrefabPath + "woodTransport") as GameObject;
                gameObject = GameObject.Instantiate (gameObject);
                gameObject.name = "woodTransport";
                break;
            default:
                break;
        }
        gameObject.transform.SetParent (GameObject.Find ("Canvas").transform);
        gameObject.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
        gameObject.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
        gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
        gameObject.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;

    }
}
