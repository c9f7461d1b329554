/*
 * Shows the first city level's demand icons and routes taps on them to the minigames. Awake reads
 * the saved transport and person demand for "level1" from GameData, activates the matching
 * children of demand_other and demand_person, and keeps them in shopDemand and personDemand. Start
 * wires every candidate icon so a tap records the choice, shows an ad, plays a sound, sets the
 * level index and loads TransportGame or TicketGame. The show and hide methods fade those stored
 * icons in and out, so they rely on Awake having run and matched a case.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class Level1M : MonoBehaviour {

	/// <summary>
	/// Stays null if the saved person demand matches no case in Awake.
	/// </summary>
	private Transform personDemand;
	private Transform shopDemand;
	void Awake () {
		switch (GameData.instance.GetLevelTransportDemand ("level1")) {
		case GameData.TransportDemandType.horse:
			transform.Find ("demand_other/horse").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/horse");
			break;
		case GameData.TransportDemandType.panda:
			transform.Find ("demand_other/panda").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/panda");
			break;
		case GameData.TransportDemandType.lion:
			transform.Find ("demand_other/lion").gameObject.SetActive (true);
			shopDemand = transform.Find ("demand_other/lion");
			break;
		}
		switch(GameData.instance.GetLevelPersonDemand("level1"))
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
		// transform.Find also returns inactive children, so all three transport icons get a
		// handler even though Awake activated only one.
		transform.Find("demand_other/horse").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.setLevelTransportDemand ("level1");
			GameData.instance.ShowDemandAD ();
			AudioManager.instance.PlaySound ("click_demand");
			// Level indices are zero-based: level1 passes 0, while Level2M and Level3M pass 1 and
			// 2.
			GameData.instance.SetcurrentLevel(0);
			GameData.instance.SetTransportDemandType(GameData.TransportDemandType.horse);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
		});
		transform.Find("demand_other/panda").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.setLevelTransportDemand ("level1");
			GameData.instance.ShowDemandAD ();
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(0);
			GameData.instance.SetTransportDemandType(GameData.TransportDemandType.panda);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
		});
		transform.Find("demand_other/lion").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.setLevelTransportDemand ("level1");
			GameData.instance.ShowDemandAD ();
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(0);
			GameData.instance.SetTransportDemandType(GameData.TransportDemandType.lion);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TransportGame");
		});
		// Person demands open the ticket game with a train type: bread gives highspeedrailATB and
		// zoom gives subway.
		transform.Find("demand_person/bread").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.setLevelPersonDemand ("level1");
			GameData.instance.ShowDemandAD ();
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(0);
			GameData.instance.SetTrainDemandType(GameData.TrainDemandType.highspeedrailATB);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TicketGame");
		});
		transform.Find("demand_person/zoom").GetComponent<Button>().onClick.AddListener(delegate{
			GameData.instance.setLevelPersonDemand ("level1");
			GameData.instance.ShowDemandAD ();
			AudioManager.instance.PlaySound ("click_demand");
			GameData.instance.SetcurrentLevel(0);
			GameData.instance.SetTrainDemandType(GameData.TrainDemandType.subway);
			UnityEngine.SceneManagement.SceneManager.LoadScene("TicketGame");
		});
	}
	public void ShowDemand(){
		// Alpha goes to 1 over one second, and the button is enabled only in OnComplete, so taps
		// during the fade do nothing.
		personDemand.GetComponent<Image> ().DOFade(1f,1f).OnComplete(delegate{
			personDemand.GetComponent<Button> ().enabled = true;
		});
	}
	public void HideDemand(){
		// Killing the tween stops a fade in progress, so its OnComplete cannot re-enable the
		// button after the icon is hidden; alpha 0 keeps the object active but invisible.
		personDemand.GetComponent<Image> ().DOKill ();
		personDemand.GetComponent<Image> ().color = new Color32 (255,255,255,0);
		personDemand.GetComponent<Button> ().enabled = false;
	}
	public void ShowTransportDemand(){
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
