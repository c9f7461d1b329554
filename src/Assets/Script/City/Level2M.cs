/*
 * Handles the demand icons of the second city level the same way as the first, under the "level2"
 * key and level index 1. The food transport demand is gated on the farm being unlocked in
 * LevelManager; when it is locked, the tap opens the lock_farm panel instead of loading the game.
 * SetDemand re-reads the saved demands after Awake and switches the visible icons, turning off the
 * alternative in each pair and repointing the stored references, so a following ShowDemand or
 * ShowTransportDemand fades the new icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class Level2M : MonoBehaviour {
	
	private Transform personDemand;//下面是显示需求的</param>
	private Transform shopDemand;//显示店铺需求物品</param>
	/// <summary>
	/// Awake only turns the matching icon on; turning the other one off is left to SetDemand.
	/// </summary>
	void Awake () {
		switch (GameData.instance.GetLevelTransportDemand ("level2")) {
		case GameData.TransportDemandType.car:
			transform.Find ("demand_other/car").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/car");
			break;
		case GameData.TransportDemandType.food:
			transform.Find ("demand_other/food").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/food");
			break;
		}
		switch(GameData.instance.GetLevelPersonDemand("level2"))
		{
		case GameData.PersonDemandType.bread:
			transform.Find ("demand_person/bread").gameObject.SetActive (true);
			personDemand = transform.Find ("demand_person/bread");
			break;
		case GameData.PersonDemandType.zoom:
			transform.Find ("demand_person/zoom").gameObject.SetActive (true);
			personDemand = transform.Find ("demand_person/zoom");
			break;
		}
	}
		
	void Start () {
		transform.Find("demand_other/car").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelTransportDemand ("level2");
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(1);
			GameData.instance.SetTransportDemandType(GameData.TransportDemandType.car);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
		});
		// The ad, demand record and sound happen before the unlock check, so they occur whether or
		// not the farm is unlocked.
		transform.Find("demand_other/food").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelTransportDemand ("level2");
			AudioManager.instance.PlaySound ("click_demand");
			if(LevelManager.instance.isPlaceunLock("farm")){
				GameData.instance.SetcurrentLevel(1);
				GameData.instance.SetTransportDemandType(GameData.TransportDemandType.food);
				UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
			}else{
				// The lock panel is a child of the object two levels up, which also carries the
				// ScrollRect; scrolling is switched off while the panel shows.
				transform.parent.parent.Find ("lock_farm").gameObject.SetActive (true);
				transform.parent.parent.GetComponent<ScrollRect> ().enabled=false;
				GameData.instance.SetShopType (GameData.shopType.farm);
				LevelManager.instance.SetCurrentunlockPlace ("farm");
			}

		});
		// Level 2 maps bread to maglevtrain and zoom to highspeedrailBTA for the ticket game.
		transform.Find("demand_person/bread").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelPersonDemand ("level2");
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(1);
			GameData.instance.SetTrainDemandType(GameData.TrainDemandType.maglevtrain);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TicketGame");
		});
		transform.Find("demand_person/zoom").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.ShowDemandAD ();
			GameData.instance.setLevelPersonDemand ("level2");
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(1);
			GameData.instance.SetTrainDemandType(GameData.TrainDemandType.highspeedrailBTA);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TicketGame");
		});
	}
	public void ShowDemand(){
		// Enables the button only after the one-second fade to full alpha completes.
		personDemand.GetComponent<Image> ().DOFade(1f,1f).OnComplete(delegate{
			personDemand.GetComponent<Button> ().enabled = true;
		});
	}
	public void HideDemand(){
		// Calling DOKill before resetting alpha keeps a running fade from finishing and
		// re-enabling the button after the hide.
		personDemand.GetComponent<Image> ().DOKill ();
		personDemand.GetComponent<Image> ().color = new Color32 (255,255,255,0);
		personDemand.GetComponent<Button> ().enabled = false;
	}
	public void ShowTransportDemand(){
		// The transport icon follows the same fade-then-enable rule.
		shopDemand.GetComponent<Image> ().DOFade(1f,1f).OnComplete(delegate{
			shopDemand.GetComponent<Button> ().enabled = true;
		});
	}
	public void HideTransportDemand(){
		shopDemand.GetComponent<Image> ().DOKill ();
		shopDemand.GetComponent<Image> ().color = new Color32 (255,255,255,0);
		shopDemand.GetComponent<Button> ().enabled = false;
	}
	/// <summary>
	/// Example: with car shown from Awake and the saved transport demand now food, food is
	/// activated, car is deactivated and shopDemand is repointed, so the next ShowTransportDemand
	/// fades food. A value matching no case leaves that pair unchanged.
	/// </summary>
	public void SetDemand(){
		switch (GameData.instance.GetLevelTransportDemand ("level2")) {
		case GameData.TransportDemandType.car:
			transform.Find ("demand_other/car").gameObject.SetActive (true);
			transform.Find ("demand_other/food").gameObject.SetActive (false);
			shopDemand = transform.Find ("demand_other/car");
			break;
		case GameData.TransportDemandType.food:
			transform.Find ("demand_other/food").gameObject.SetActive (true);
			transform.Find ("demand_other/car").gameObject.SetActive (false);
			shopDemand = transform.Find ("demand_other/food");
			break;
		}
		switch(GameData.instance.GetLevelPersonDemand("level2"))
		{
		case GameData.PersonDemandType.bread:
			transform.Find ("demand_person/bread").gameObject.SetActive (true);
			transform.Find ("demand_person/zoom").gameObject.SetActive (false);
			personDemand = transform.Find ("demand_person/bread");
			break;
		case GameData.PersonDemandType.zoom:
			transform.Find ("demand_person/zoom").gameObject.SetActive (true);
			transform.Find ("demand_person/bread").gameObject.SetActive (false);
			personDemand = transform.Find ("demand_person/zoom");
			break;
		}

	}
}
