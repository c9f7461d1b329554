/*
 * Handles the demand icons of the third city level under the "level3" key and level index 2,
 * following the same Awake, Start and fade pattern as the other levels. The wood transport demand
 * and the juice person demand are gated on IapManager.isBuySnow; without that purchase, a tap
 * opens the snow shop under the scene's Canvas instead of loading a game. SetDemand switches the
 * visible icons after Awake when the saved demands change, deactivating the alternative in each
 * pair and repointing the references used by the fade methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class Level3M : MonoBehaviour {

	private Transform personDemand;//下面是显示需求的</param>
	private Transform shopDemand;//显示店铺需求物品</param>
	/// <summary>
	/// Awake only activates the matching icon; SetDemand also deactivates the other one, so
	/// SetDemand is the method to call when the saved demand may have changed.
	/// </summary>
	void Awake () {
		switch (GameData.instance.GetLevelTransportDemand ("level3")) {
		case GameData.TransportDemandType.milk:
			transform.Find ("demand_other/milk").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/milk");
			break;
		case GameData.TransportDemandType.wood:
			transform.Find ("demand_other/wood").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/wood");
			break;
		}
		switch(GameData.instance.GetLevelPersonDemand("level3"))
		{
		case GameData.PersonDemandType.icecream:
			transform.Find ("demand_person/icecream").gameObject.SetActive (true);
			personDemand = transform.Find ("demand_person/icecream");
			break;
		case GameData.PersonDemandType.juice:
			transform.Find ("demand_person/juice").gameObject.SetActive (true);
			personDemand = transform.Find ("demand_person/juice");
			break;
		}
	}
	/// <summary>
	/// Example: if the person demand is now juice, juice is activated, icecream is deactivated and
	/// personDemand points to juice, so ShowDemand and HideDemand act on juice from then on.
	/// </summary>
	public void SetDemand(){
		switch (GameData.instance.GetLevelTransportDemand ("level3")) {
		case GameData.TransportDemandType.milk:
			transform.Find ("demand_other/milk").gameObject.SetActive (true);
			transform.Find ("demand_other/wood").gameObject.SetActive (false);
			shopDemand = transform.Find ("demand_other/milk");
			break;
		case GameData.TransportDemandType.wood:
			transform.Find ("demand_other/wood").gameObject.SetActive (true);
			transform.Find ("demand_other/milk").gameObject.SetActive (false);
			shopDemand = transform.Find ("demand_other/wood");
			break;
		}
		switch(GameData.instance.GetLevelPersonDemand("level3"))
		{
		case GameData.PersonDemandType.icecream:
			transform.Find ("demand_person/icecream").gameObject.SetActive (true);
			transform.Find ("demand_person/juice").gameObject.SetActive (false);
			personDemand = transform.Find ("demand_person/icecream");
			break;
		case GameData.PersonDemandType.juice:
			transform.Find ("demand_person/juice").gameObject.SetActive (true);
			transform.Find ("demand_person/icecream").gameObject.SetActive (false);
			personDemand = transform.Find ("demand_person/juice");
			break;
		}

	}
	void Start () {
		// Every handler shows the ad and records the level demand first, including the gated ones
		// whose purchase check may stop the scene load.
		transform.Find("demand_other/milk").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelTransportDemand ("level3");
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(2);
			GameData.instance.SetTransportDemandType(GameData.TransportDemandType.milk);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
		});
		transform.Find("demand_other/wood").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelTransportDemand ("level3");
			AudioManager.instance.PlaySound ("click_demand");
			// Without the purchase, the level index and demand type are left unchanged and the
			// snow shop is shown instead.
			if(IapManager.instance.isBuySnow()){
				GameData.instance.SetcurrentLevel(2);
				GameData.instance.SetTransportDemandType(GameData.TransportDemandType.wood);
				UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
			}else{
				// GameObject.Find looks up the Canvas by name at tap time and passes its transform
				// to the shop.
				UIManager.instance.ShowSnowShop(GameObject.Find("Canvas").transform);

			}

		});
		// Icecream opens the ticket game with monorailtrain; juice uses bullet but shares the same
		// purchase gate as wood.
		transform.Find("demand_person/icecream").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelPersonDemand ("level3");
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(2);
			GameData.instance.SetTrainDemandType(GameData.TrainDemandType.monorailtrain);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TicketGame");
		});
		transform.Find("demand_person/juice").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelPersonDemand ("level3");
			AudioManager.instance.PlaySound ("click_demand");
			if(IapManager.instance.isBuySnow()){
				GameData.instance.SetcurrentLevel(2);
				GameData.instance.SetTrainDemandType(GameData.TrainDemandType.bullet);
				UnityEngine.SceneManagement.SceneManager.LoadScene("TicketGame");
			}else{
				UIManager.instance.ShowSnowShop(GameObject.Find("Canvas").transform);

			}

		});
	}
	public void ShowDemand(){
		// The button turns on only when the one-second fade reaches full alpha.
		personDemand.GetComponent<Image> ().DOFade(1f,1f).OnComplete(delegate{
			personDemand.GetComponent<Button> ().enabled = true;
		});
	}
	public void HideDemand(){
		// Killing the tween first keeps an unfinished fade from re-enabling the button after it
		// has been hidden.
		personDemand.GetComponent<Image> ().DOKill ();
		personDemand.GetComponent<Image> ().color = new Color32 (255,255,255,0);
		personDemand.GetComponent<Button> ().enabled = false;
	}
	public void ShowTransportDemand(){
		// The shop icon follows the same rule: it becomes clickable only after the fade completes.
		shopDemand.GetComponent<Image> ().DOFade(1f,1f).OnComplete(delegate{
			shopDemand.GetComponent<Button> ().enabled = true;
		});
	}
	public void HideTransportDemand(){
		shopDemand.GetComponent<Image> ().DOKill ();
		shopDemand.GetComponent<Image> ().color = new Color32 (255,255,255,0);
		shopDemand.GetComponent<Button> ().enabled = false;
	}
}
