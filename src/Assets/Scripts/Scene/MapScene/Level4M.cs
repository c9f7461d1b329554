/*
 * Shows and wires the fourth map level's two demand icons: a transport demand (fruit or oil) and a
 * person demand (juice or toy), picked from the values GameData stores under "level4". Awake
 * activates and caches the matching icons, and Start puts click handlers on all four icons. The
 * map scene then calls the Show and Hide methods every frame to fade the cached icons in or out. A
 * click records level index 3 and a game type, then loads a mini-game scene or, for the paid
 * variants, may open the seaside shop instead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level4M : MonoBehaviour {
    /// <summary>
    /// Person-demand icon that ShowDemand and HideDemand act on; it must be assigned by Awake or
    /// SetDemand before those are called.
    /// </summary>
    Transform personDemand;
    Transform shopDemand;

    /// <summary>
    /// Awake only activates the matching icon and never deactivates the other one, so that icon
    /// keeps its scene state. If the stored value matches neither case, the cached field stays
    /// null.
    /// </summary>
    void Awake() {
        switch (GameData.instance.GetLevelTransportDemand("level4")) {
            case GameData.TransportDemandType.fruit:
                transform.Find("demand_other/fruit").gameObject.SetActive(true);
                shopDemand = transform.Find("demand_other/fruit");
                break;

            case GameData.TransportDemandType.oil:
                transform.Find("demand_other/oil").gameObject.SetActive(true);
                shopDemand = transform.Find("demand_other/oil");
                break;
            default:
                break;
        }

        switch (GameData.instance.GetLevelPersonDemand("level4")) {
            case GameData.PersonDemandType.juice:
                transform.Find("demand_person/juice").gameObject.SetActive(true);
                personDemand = transform.Find("demand_person/juice");
                break;

            case GameData.PersonDemandType.toy:
                transform.Find("demand_person/toy").gameObject.SetActive(true);
                personDemand = transform.Find("demand_person/toy");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handlers go on all four icons whether they are active or not, so an icon switched on later
    /// by SetDemand is already clickable. In every handler, ShowDemandAD and the setLevel call run
    /// before any purchase check, so they run even when the shop opens instead of a game.
    /// </summary>
    void Start() {
        transform.Find("demand_other/fruit").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            GameData.instance.setLevelTransportDemand("level4");
            AudioManager.instance.PlaySound("click_demand");
            // UI_mapscene.Start reads index 3 and scrolls the map to level_4 (x = -350) when the
            // player returns.
            GameData.instance.SetcurrentLevel(3);
            GameData.instance.SetTransportDemandType(GameData.TransportDemandType.fruit);
            SceneManager.LoadScene("TransportGame");
        });

        transform.Find("demand_other/oil").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            GameData.instance.setLevelTransportDemand("level4");
            AudioManager.instance.PlaySound("click_demand");
            // Oil needs the seaside purchase; without it the seaside shop opens under the object
            // named Canvas and no scene is loaded.
            if (IapManager.instance.isBuySeaside()) {
                GameData.instance.SetcurrentLevel(3);
                GameData.instance.SetTransportDemandType(GameData.TransportDemandType.oil);
                SceneManager.LoadScene("TransportGame");
            }
            else {
                UIManager.instance.ShowSeasideShop(GameObject.Find("Canvas").transform);
            }
        });

        transform.Find("demand_person/juice").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            GameData.instance.setLevelPersonDemand("level4");
            AudioManager.instance.PlaySound("click_demand");
            GameData.instance.SetcurrentLevel(3);
            // Juice maps to the cablecar train type and toy (below) to underseatrain; both are
            // played in the TicketGame scene.
            GameData.instance.SetTrainDemandType(GameData.TrainDemandType.cablecar);
            SceneManager.LoadScene("TicketGame");
        });

        transform.Find("demand_person/toy").GetComponent<Button>().onClick.AddListener(() => {
            GameData.instance.ShowDemandAD();
            GameData.instance.setLevelPersonDemand("level4");
            AudioManager.instance.PlaySound("click_demand");
            if (IapManager.instance.isBuySeaside()) {
                GameData.instance.SetcurrentLevel(3);
                GameData.instance.SetTrainDemandType(GameData.TrainDemandType.underseatrain);
                SceneManager.LoadScene("TicketGame");
            }
            else {
                UIManager.instance.ShowSeasideShop(GameObject.Find("Canvas").transform);
            }
        });
    }
    /// <summary>
    /// Fades the icon to full alpha over one second and enables its Button only when the fade
    /// completes, so a half-visible icon can't be clicked.
    /// </summary>
    public void ShowDemand() {
        personDemand.GetComponent<Image>().DOFade(1, 1).OnComplete(() => {
            personDemand.GetComponent<Button>().enabled = true;
        });
    }

    /// <summary>
    /// Kills any running fade first so its OnComplete can't re-enable the button later, then forces
    /// the icon to white at alpha 0 and disables clicks.
    /// </summary>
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
    /// Unlike Awake, this also deactivates the icon that no longer matches, so it can switch icons
    /// after the stored demand changes. A value matching neither case leaves both icons and the
    /// cached fields as they were.
    /// </summary>
    public void SetDemand() {
        switch (GameData.instance.GetLevelTransportDemand("level4")) {
            case GameData.TransportDemandType.fruit:
                transform.Find("demand_other/fruit").gameObject.SetActive(true);
                transform.Find("demand_other/oil").gameObject.SetActive(false);

                shopDemand = transform.Find("demand_other/fruit");
                break;

            case GameData.TransportDemandType.oil:
                transform.Find("demand_other/oil").gameObject.SetActive(true);
                transform.Find("demand_other/fruit").gameObject.SetActive(false);

                shopDemand = transform.Find("demand_other/oil");
                break;
            default:
                break;
        }

        switch (GameData.instance.GetLevelPersonDemand("level4")) {
            case GameData.PersonDemandType.juice:
                transform.Find("demand_person/juice").gameObject.SetActive(true);
                transform.Find("demand_person/toy").gameObject.SetActive(false);

                personDemand = transform.Find("demand_person/juice");
                break;

            case GameData.PersonDemandType.toy:
                transform.Find("demand_person/toy").gameObject.SetActive(true);
                transform.Find("demand_person/juice").gameObject.SetActive(false);

                personDemand = transform.Find("demand_person/toy");
                break;
            default:
                break;
        }
    }

}
