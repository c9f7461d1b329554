using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TicketGameM : MonoBehaviour
{
	GameObject gameObject;
	string gamePrefabPath="TicketGame/sceneprefab/";

	void Start(){
		AudioManager.instance.PlayGameBgMusic();
		switch(GameData.instance.GetTrainDemandType()){
			case GameData.TrainDemandType.bullet:
				gameObject =
                    Resources.Load(gamePrefabPath + "bullet_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "bullet_scene";
				break;
			case GameData.TrainDemandType.cablecar:
				gameObject =
                    Resources.Load(gamePrefabPath + "cablecar_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "cablecar_scene";
				break;
			case GameData.TrainDemandType.highspeedrailATB:
				gameObject =
                    Resources.Load(gamePrefabPath + "highspeedrailATB_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "highspeedrailATB_scene";
				break;
			case GameData.TrainDemandType.highspeedrailBTA:
				gameObject =
                    Resources.Load(gamePrefabPath + "highspeedrailBTA_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "highspeedrailBTA_scene";
				break;
			case GameData.TrainDemandType.maglevtrain:
				gameObject =
                    Resources.Load(gamePrefabPath + "maglevtrain_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "maglevtrain_scene";
				break;
			case GameData.TrainDemandType.monorailtrain:
				gameObject =
                    Resources.Load(gamePrefabPath + "monorailtrain_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "monorailtrain_scene";
				break;
			case GameData.TrainDemandType.subway:
				gameObject =
                    Resources.Load(gamePrefabPath + "subway_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "subway_scene";
				break;
			case GameData.TrainDemandType.tram:
				gameObject =
                    Resources.Load(gamePrefabPath + "tram_scene") as
                        GameObject;
				gameObject = GameObject.Instantiate (gameObject);
				gameObject.name = "tram_scene";
				break;
            case GameData.TrainDemandType.underseatrain:
                    gameObject =
                        Resources.Load(gamePrefabPath + "underseatrain_scene") as
                            GameObject;
                    gameObject = GameObject.Instantiate (gameObject);
                    gameObject.name = "underseatrain_scene";
                    break;
            default:
                break;
        }
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
        gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
        gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
	
}
