/*
 * Builds the driving screen for the current train type. Start reads the type from GameData and
 * loads the matching prefab from Resources under DriveGame/GamePrefab/. It clones that prefab,
 * renames the clone, and attaches it under the scene object named Canvas with its layout reset.
 */
using UnityEngine;

public class DriveGameM : MonoBehaviour
{
    /// <summary>
    /// Holds the loaded prefab asset at first and is then overwritten with its clone, so after the
    /// switch it refers to the scene instance.
    /// </summary>
    private GameObject driveGame;
    private string gamePrefabPath = "DriveGame/GamePrefab/";
	void Start () {
		switch(GameData.instance.GetTrainDemandType())
        {
            case GameData.TrainDemandType.bullet:
                driveGame = Resources.Load(gamePrefabPath + "bullet") as GameObject;
                // Instantiate gives the clone a (Clone) suffix. The next line replaces that with
                // the bare type name, which is the name the middle-game scripts look up under
                // their parent, such as tram, subway or underseatrain.
                driveGame = Instantiate(driveGame);
                driveGame.name = "bullet";
                break;
            // Both highspeedrail directions, ATB here and BTA below, load the same highspeedrail
            // prefab and give the clone the same name.
            case GameData.TrainDemandType.highspeedrailATB:
                driveGame = Resources.Load(gamePrefabPath + "highspeedrail") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "highspeedrail";
                break;
            case GameData.TrainDemandType.highspeedrailBTA:
                driveGame = Resources.Load(gamePrefabPath + "highspeedrail") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "highspeedrail";
                break;
            case GameData.TrainDemandType.maglevtrain:
                driveGame = Resources.Load(gamePrefabPath + "maglevtrain") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "maglevtrain";
                break;
            case GameData.TrainDemandType.monorailtrain:
                driveGame = Resources.Load(gamePrefabPath + "monorailtrain") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "monorailtrain";
                break;
            case GameData.TrainDemandType.subway:
                driveGame = Resources.Load(gamePrefabPath + "subway") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "subway";
                break;
            case GameData.TrainDemandType.tram:
                driveGame = Resources.Load(gamePrefabPath + "tram") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "tram";
                break;
            case GameData.TrainDemandType.underseatrain:
                driveGame = Resources.Load(gamePrefabPath + "underseatrain") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "underseatrain";
                break;
            case GameData.TrainDemandType.ICEtrain:
                driveGame = Resources.Load(gamePrefabPath + "icetrain") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "icetrain";
                break;
            case GameData.TrainDemandType.steamtrain:
                driveGame = Resources.Load(gamePrefabPath + "steamtrain") as GameObject;
                driveGame = Instantiate(driveGame);
                driveGame.name = "steamtrain";
                break;
        }
        // SetParent with one argument keeps the world position, which changes the local position,
        // scale and offsets. The four lines after it reset those values so the rect's edges sit on
        // its anchors, its scale is 1 and it sits on its anchor point at z 0.
        driveGame.transform.SetParent(GameObject.Find("Canvas").transform);
        driveGame.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        driveGame.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        driveGame.transform.localScale = new Vector3(1,1,1);
        driveGame.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
}
