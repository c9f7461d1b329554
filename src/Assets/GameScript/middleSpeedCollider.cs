/*
 * Plays a higher-speed train sound when a 2D collider enters this trigger, chosen by this object's
 * name; other names play nothing.
 */
using UnityEngine;

public class middleSpeedCollider : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (gameObject.name == "middleSpeed" )
        {
            AudioManager.instance.PlayTrainSound("train_drive_away2");
        }else if(gameObject.name == "highSpeed")
        {
            AudioManager.instance.PlayTrainSound("train_drive_away3");

        }
    }
}
