/*
 * Greys out the Image of any trigger collider named "target" while it overlaps this obstacle, and
 * restores white when it leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class obstacleCollider:MonoBehaviour{

    private void OnTriggerEnter2D(Collider2D other){
        if(other.gameObject.name == "target"){
            other.gameObject.GetComponent<Image>().color = new Color32(132,132,132,255);
        } 
    }

    private void OnTriggerExit2D(Collider2D other){
        if(other.gameObject.name == "target"){
            other.gameObject.GetComponent<Image>().color = new Color32(255,255,255,255);
        } 
    }
}
