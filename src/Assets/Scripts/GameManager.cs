/*
 * Runs an eye-rest cycle for a persistent object. While keep-eye mode is on, Update adds up play
 * time to GameTime, which defaults to 3600 seconds. It then shows a RelaxPage under the Canvas and
 * counts relax time up to RelaxTime, 120 by default. Finally it removes the page and resets both
 * timers.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager instance;

	private float gametimer;
	private float relaxtimer;
	private float adtimer;

	private bool isshowAd;
	private string currentTransport=string.Empty;

	private GameObject relaxG;

	private bool isKeepEyeMode=true;

	private float GameTime = 3600;
    private float RelaxTime = 120;

    public bool isDebug = true;

	void Awake()
	{
		instance = this;
	    DontDestroyOnLoad(this);
      
    }


	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isKeepEyeMode) {
			if (gametimer < GameTime) {
				gametimer += Time.deltaTime;
			} else {//进入放松页面

				// The first frame past GameTime creates the page, and later frames push the
				// remaining seconds to it. With RelaxTime 120 and relaxtimer 30.5, SetTime
				// receives 89.5.
				if(!GameObject.Find("Canvas/RelaxPage"))
				{
					relaxG=Resources.Load("UIPrefab/RelaxPage") as GameObject;
					relaxG = GameObject.Instantiate(relaxG, Vector3.zero, Quaternion.identity);
					relaxG.name = "RelaxPage";
					relaxG.transform.SetParent(GameObject.Find("Canvas").transform);
					// Zero offsets make the page's rect match its anchors inside the Canvas.
					relaxG.GetComponent<RectTransform>().offsetMax = Vector2.zero;
					relaxG.GetComponent<RectTransform>().offsetMin = Vector2.zero;
					relaxG.transform.localScale=new Vector3(1f,1f,1f);
				}
				else
				{
					GameObject.Find("Canvas/RelaxPage").GetComponent<UI_relaxpage>().SetTime(RelaxTime-relaxtimer);
				}


				if(relaxtimer<RelaxTime)
				{
					relaxtimer+=Time.deltaTime;
				}
				else
				{
					// Both counters restart together, so the next rest comes a full GameTime
					// later.
					Destroy(GameObject.Find ("Canvas/RelaxPage"));
					gametimer=0;
					relaxtimer=0;
				}
				
			}
		}

	}

	public void SetGameTime(int time)
	{
		GameTime = time;
		gametimer=0;
	}

	public void SetRelaxTime(int time)
	{
		RelaxTime = time;
		relaxtimer=0;
	}

	/// <summary>
	/// Switching the mode either way restarts both counters, including in the middle of a rest.
	/// </summary>
	public void OpenKeepEyeModel(bool isopen)
	{
		isKeepEyeMode = isopen;
		gametimer=0f;
		relaxtimer=0f;
	}

	public bool GetisOpenKeepEyeMode()
	{
		return isKeepEyeMode;
	}

	public void SetAdisshow(bool showad)
	{
		isshowAd = showad;
	}

	public float GetrelaxTimer()
	{
		return relaxtimer;
	}
 

}
