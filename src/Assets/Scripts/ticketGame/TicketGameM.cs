/*
 * On start, plays the background music, then loads the station scene prefab that matches the train
 * demand type held by GameData, instantiates it and fits it to the Canvas. Each case builds the
 * path from the folder below plus "<type>_scene", so tram loads
 * "TicketGame/sceneprefab/tram_scene". The instance is named after the prefab, and its
 * RectTransform is reset after parenting so it lines up with the Canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TicketGameM : MonoBehaviour
{
	/// <summary>
	/// First holds the prefab asset returned by Resources.Load, then the instantiated copy; only
	/// the copy is reparented and adjusted after the switch.
	/// </summary>
	GameObject station;
	/// <summary>
	/// Path relative to a Resources folder, without file extension, as Resources.Load expects.
	/// </summary>
	string gamePrefabPath="TicketGame/sceneprefab/";

	void Start(){
		AudioManager.instance.PlayGameBgMusic();
		switch(GameData.instance.GetTrainDemandType()){
			case GameData.TrainDemandType.bullet:
				station =
                    Resources.Load(gamePrefabPath + "bullet_scene") as
                        GameObject;
				// Reassigning to the clone means the RectTransform edits below change the scene
				// object and not the loaded asset.
				station = GameObject.Instantiate (station);
				// Overrides the "(Clone)" suffix Instantiate adds, so the object carries the plain
				// prefab name.
				station.name = "bullet_scene";
				break;
			case GameData.TrainDemandType.cablecar:
				station =
                    Resources.Load(gamePrefabPath + "cablecar_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "cablecar_scene";
				break;
			case GameData.TrainDemandType.highspeedrailATB:
				station =
                    Resources.Load(gamePrefabPath + "highspeedrailATB_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "highspeedrailATB_scene";
				break;
			case GameData.TrainDemandType.highspeedrailBTA:
				station =
                    Resources.Load(gamePrefabPath + "highspeedrailBTA_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "highspeedrailBTA_scene";
				break;
			case GameData.TrainDemandType.maglevtrain:
				station =
                    Resources.Load(gamePrefabPath + "maglevtrain_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "maglevtrain_scene";
				break;
			case GameData.TrainDemandType.monorailtrain:
				station =
                    Resources.Load(gamePrefabPath + "monorailtrain_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "monorailtrain_scene";
				break;
			case GameData.TrainDemandType.subway:
				station =
                    Resources.Load(gamePrefabPath + "subway_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "subway_scene";
				break;
			case GameData.TrainDemandType.tram:
				station =
                    Resources.Load(gamePrefabPath + "tram_scene") as
                        GameObject;
				station = GameObject.Instantiate (station);
				station.name = "tram_scene";
				break;
            case GameData.TrainDemandType.underseatrain:
                    station =
                        Resources.Load(gamePrefabPath + "underseatrain_scene") as
                            GameObject;
                    station = GameObject.Instantiate (station);
                    station.name = "underseatrain_scene";
                    break;
            default:
                break;
        }
        // SetParent keeps the world position by default, so the lines below reset the
        // RectTransform: zero offsets put the edges on the anchors, which makes it fill the Canvas
        // when the anchors stretch, and scale and position are restored to identity.
        station.transform.SetParent(GameObject.Find("Canvas").transform);
        station.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        station.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        station.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
        station.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
	
}
