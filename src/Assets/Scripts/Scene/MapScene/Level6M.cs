/*
 * Wires the museum button to play a click, record level index 5 and load the Museum scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level6M : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        transform.Find("btn_museum").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlaySound("click_demand");
            GameData.instance.SetcurrentLevel(5);
            SceneManager.LoadScene("Museum");
        });
    }

}
