/*
 * Picks a train minigame prefab from Resources according to GameData's demand type, instantiates
 * it under "Canvas" and stretches it to fill the canvas.
 */
using UnityEngine;

public class TrainGameM : MonoBehaviour {

	GameObject trainGame;
	
	string gamePrefabPath = "TrainGame/GamePrefab/";


	void Start () {
		AudioManager.instance.PlayGameBgMusic ();
		// If the type matches no case, trainGame stays null and Instantiate throws.
		switch (GameData.instance.GetTrainDemandType ()) {
		case GameData.TrainDemandType.bullet:
			trainGame = Resources.Load (gamePrefabPath+"bullet") as GameObject;
			break;
		case GameData.TrainDemandType.cablecar:
			trainGame = Resources.Load (gamePrefabPath+"cablecar") as GameObject;
			break;
		case GameData.TrainDemandType.highspeedrailATB:
			trainGame = Resources.Load (gamePrefabPath+"highspeedrailATB") as GameObject;
			break;
		case GameData.TrainDemandType.highspeedrailBTA:
			trainGame = Resources.Load (gamePrefabPath+"highspeedrailBTA") as GameObject;
			break;
		case GameData.TrainDemandType.maglevtrain:
			trainGame = Resources.Load (gamePrefabPath+"maglevtrain") as GameObject;
			break;
		case GameData.TrainDemandType.monorailtrain:
			trainGame = Resources.Load (gamePrefabPath+"monorailtrain") as GameObject;
			break;
		case GameData.TrainDemandType.subway:
			trainGame = Resources.Load (gamePrefabPath+"subway") as GameObject;
			break;
		case GameData.TrainDemandType.tram:
			trainGame = Resources.Load (gamePrefabPath+"tram") as GameObject;
			break;
		case GameData.TrainDemandType.underseatrain:
			trainGame = Resources.Load (gamePrefabPath+"underseatrain") as GameObject;
			break;
		}
		// The field is reassigned from the prefab to the scene instance.
		trainGame = Instantiate (trainGame);
		trainGame.transform.SetParent (GameObject.Find ("Canvas").transform);
		// Zeroing both offsets makes the rect match its anchors exactly. Resetting the scale
		// undoes the scaling that SetParent applies when it keeps the world transform.
		trainGame.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
		trainGame.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		trainGame.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		trainGame.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;
	}
}
