/*
 * Loads and places the mini-game for the current transport demand when the scene starts. It first
 * starts the background music, then reads the demand type from GameData, loads the matching prefab
 * from Resources, instantiates it and fits it under the scene's Canvas. Each demand type maps to a
 * prefab named after it with "Transport" appended. The instance is renamed to that same name,
 * which drops Unity's "(Clone)" suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransportGameM : MonoBehaviour {
    private GameObject transportGame;
    /// <summary>
    /// Resources folder holding one game prefab per demand type.
    /// </summary>
    private string gamePrefabPath = "TransportGame/GamePrefabs/";
    void Start () {
        AudioManager.instance.PlayGameBgMusic ();
        // Each case loads the template, replaces the field with the live instance, then renames
        // it; the code after the switch needs this field set, so the type must be one of the
        // listed cases.
        switch (GameData.instance.GetTransportDemandType ()) {
            case GameData.TransportDemandType.car:
                transportGame = Resources.Load (gamePrefabPath + "carTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "carTransport";
                break;
            case GameData.TransportDemandType.coal:
                transportGame = Resources.Load (gamePrefabPath + "coalTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "coalTransport";
                break;
            case GameData.TransportDemandType.food:
                transportGame = Resources.Load (gamePrefabPath + "foodTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "foodTransport";
                break;
            case GameData.TransportDemandType.fruit:
                transportGame = Resources.Load (gamePrefabPath + "fruitTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "fruitTransport";
                break;
            case GameData.TransportDemandType.horse:
                transportGame = Resources.Load (gamePrefabPath + "horseTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "horseTransport";
                break;
            case GameData.TransportDemandType.lion:
                transportGame = Resources.Load (gamePrefabPath + "lionTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "lionTransport";
                break;
            case GameData.TransportDemandType.milk:
                transportGame = Resources.Load (gamePrefabPath + "milkTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "milkTransport";
                break;
            case GameData.TransportDemandType.oil:
                transportGame = Resources.Load (gamePrefabPath + "oilTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "oilTransport";
                break;
            case GameData.TransportDemandType.panda:
                transportGame = Resources.Load (gamePrefabPath + "pandaTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "pandaTransport";
                break;
            case GameData.TransportDemandType.wood:
                transportGame = Resources.Load (gamePrefabPath + "woodTransport") as GameObject;
                transportGame = GameObject.Instantiate (transportGame);
                transportGame.name = "woodTransport";
                break;
            default:
                break;
        }
        // SetParent keeps the world transform by default, so the scale and position are reset
        // under the Canvas afterwards.
        transportGame.transform.SetParent (GameObject.Find ("Canvas").transform);
        // Zero offsets make the rect match its anchors, so with stretched anchors the game fills
        // the Canvas.
        transportGame.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
        transportGame.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
        transportGame.transform.localScale = new Vector3 (1f, 1f, 1f);
        transportGame.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;

    }
}
