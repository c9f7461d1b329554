/*
 * Runs the same demand-icon logic for level5. The transport icon is coal or wood as stored in
 * GameData, and both are gated on the snow purchase. The person icon is always the toy, which
 * leads to the tram ticket game. Clicks record level index 4 before loading a scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level5M : MonoBehaviour {
    Transform personDemand;
    Transform shopDemand;

    void Awake() {
        switch (GameData.instance.GetLevelTransportDemand("level5")) {
            case GameData.TransportDemandType.coal:
                transform.Find("demand_other/coal").gameObject.SetActive(true);
                shopDemand = transform.Find("demand_other/coal");
                break;

            case GameData.TransportDemandType.wood:
                transform.Find("demand_other/wood").gameObject.SetActive(true);
                shopDemand = transform.Find("demand_other/wood");
                break;
            default:
                break;
        }
        // This level has no stored person variant: the toy icon is cached directly and isn't
        // activated here, so its active state comes from the scene.
        personDemand = transform.Find("demand_person/toy");
    }

    void Start() {
        transform.Find("demand_other/coal").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            GameData.instance.setLevelTransportDemand("level5");
            AudioManager.instance.PlaySound("click_demand");
            // Without the snow purchase the snow shop opens and the map stays loaded; the ad and
            // demand update above have already run.
            if (IapManager.instance.isBuySnow()) {
                // Index 4 makes UI_mapscene.Start place the map at x = -1745, inside level_5's
                // person-demand window (-2353, -1262), when the player returns.
                GameData.instance.SetcurrentLevel(4);
                GameData.instance.SetTransportDemandType(GameData.TransportDemandType.coal);
                SceneManager.LoadScene("TransportGame");
            }
            else {
                UIManager.instance.ShowSnowShop(GameObject.Find("Canvas").transform);
            }
        });

        transform.Find("demand_other/wood").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            GameData.instance.setLevelTransportDemand("level5");
            AudioManager.instance.PlaySound("click_demand");
            if (IapManager.instance.isBuySnow()) {
                GameData.instance.SetcurrentLevel(4);
                GameData.instance.SetTransportDemandType(GameData.TransportDemandType.wood);
                SceneManager.LoadScene("TransportGame");
            }
            else {
                UIManager.instance.ShowSnowShop(GameObject.Find("Canvas").transform);
            }
        });

        // Only the train type is set here; this level's person icon never changes.
        transform.Find("demand_person/toy").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            AudioManager.instance.PlaySound("click_demand");
            GameData.instance.SetcurrentLevel(4);
            GameData.instance.SetTrainDemandType(GameData.TrainDemandType.tram);
            SceneManager.LoadScene("TicketGame");
        });
    }
    public void ShowDemand() {
        personDemand.GetComponent<Image>().DOFade(1, 1).OnComplete(() => {
            personDemand.GetComponent<Button>().enabled = true;
        });
    }

    public void HideDemand() {
        personDemand.GetComponent<Image>().DOKill();
        personDemand.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        personDemand.GetComponent<Button>().enabled = false;
    }

    public void ShowTransportDemand() {
        shopDemand.GetComponent<Image>().DOFade(1, 1).OnComplete(() => {
            shopDemand.GetComponent<Button>().enabled = true;
        });
    }

    public void HideTransportDemand() {
        shopDemand.GetComponent<Image>().DOKill();
        shopDemand.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        shopDemand.GetComponent<Button>().enabled = false;
    }

    /// <summary>
    /// Only the transport icon is switched; personDemand keeps the toy icon cached in Awake.
    /// </summary>
    public void SetDemand() {
        switch (GameData.instance.GetLevelTransportDemand("level5")) {
            case GameData.TransportDemandType.coal:
                transform.Find("demand_other/coal").gameObject.SetActive(true);
                transform.Find("demand_other/wood").gameObject.SetActive(false);

                shopDemand = transform.Find("demand_other/coal");
                break;

            case GameData.TransportDemandType.wood:
                transform.Find("demand_other/wood").gameObject.SetActive(true);
                transform.Find("demand_other/coal").gameObject.SetActive(false);

                shopDemand = transform.Find("demand_other/wood");
                break;
            default:
                break;
        }
    }

}
