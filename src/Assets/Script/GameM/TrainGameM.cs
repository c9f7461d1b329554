using UnityEngine;

public class TrainGameM : MonoBehaviour {

	new GameObject gameObject;
	
	string gamePrefabPath = "TrainGame/GamePrefab/";


	void Start () {
		AudioManager.instance.PlayGameBgMusic ();
		switch (GameData.instance.GetTrainDemandType ()) {
		case GameData.TrainDemandType.bullet:
			gameObject = Resources.Load (gamePrefabPath+"bullet") as GameObject;
			break;
		case GameData.TrainDemandType.cablecar:
			gameObject = Resources.Load (gamePrefabPath+"cablecar") as GameObject;
			break;
		case GameData.TrainDemandType.highspeedrailATB:
			gameObject = Resources.Load (gamePrefabPath+"highspeedrailATB") as GameObject;
			break;
		case GameData.TrainDemandType.highspeedrailBTA:
			gameObject = Resources.Load (gamePrefabPath+"highspeedrailBTA") as GameObject;
			break;
		case GameData.TrainDemandType.maglevtrain:
			gameObject = Resources.Load (gamePrefabPath+"maglevtrain") as GameObject;
			break;
		case GameData.TrainDemandType.monorailtrain:
			gameObject = Resources.Load (gamePrefabPath+"monorailtrain") as GameObject;
			break;
		case GameData.TrainDemandType.subway:
			gameObject = Resources.Load (gamePrefabPath+"subway") as GameObject;
			break;
		case GameData.TrainDemandType.tram:
			gameObject = Resources.Load (gamePrefabPath+"tram") as GameObject;
			break;
		case GameData.TrainDemandType.underseatrain:
			gameObject = Resources.Load (gamePrefabPath+"underseatrain") as GameObject;
			break;
		}
		gameObject = Instantiate (gameObject);
		gameObject.transform.SetParent (GameObject.Find ("Canvas").transform);
		gameObject.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
		gameObject.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		gameObject.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;
	}
}
