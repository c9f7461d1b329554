/*
 * Shows or hides the seaside, snow and rating buttons under this object from purchase state and a
 * saved PlayerPrefs flag, and opens the matching shop page or rating request when one is clicked.
 * RefreshLock runs at Start and can be called again through the static instance, which Awake sets.
 * A successful rating sets the flag, so the rating button stays hidden on later runs.
 */
using UnityEngine;
using UnityEngine.UI;


public class LockCon : MonoBehaviour
{
    public static LockCon instance;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        RefreshLock();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void seasideBtnClick(Button button)
    {
        AudioManager.instance.PlayButtonSound();
        UIManager.instance.ShowSeasideShop(GameObject.Find("Canvas").transform);
    }
    public void SnowBtnClick(Button button)
    {
        AudioManager.instance.PlayButtonSound();
        UIManager.instance.ShowSnowShop(GameObject.Find("Canvas").transform);
    }

    public void EvaluteBtnClick(Button button)
    {
        AudioManager.instance.PlayButtonSound();
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
        // Removing before adding keeps repeated clicks from subscribing RateSucceed more than
        // once.
        PluginManager.Instance.OnRateusSuccedEvent += RateSucceed;
        AnalyAdapter.getInstance().rateus();
    }

    public void RefreshLock()
    {
        transform.Find("btn_seaside").gameObject.SetActive(!IapManager.instance.isBuySeaside());
        transform.Find("btn_snow").gameObject.SetActive(!IapManager.instance.isBuySnow());
        // GetInt returns 0 when the key was never saved, so the button keeps its scene state until
        // a rating succeeds.
        if (PlayerPrefs.GetInt("Evalute") == 1)
        {
            transform.Find("btn_evalute").gameObject.SetActive(false);
        }
    }
    private void OnDestroy()
    {
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
    }
    private void RateSucceed()
    {
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
        PlayerPrefs.SetInt("Evalute", 1);
        transform.Find("btn_evalute").gameObject.SetActive(false);
    }
}
