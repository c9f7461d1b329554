/*
 * Trigger zones react when a 2D collider enters them: a zone named middleSpeed or highSpeed plays
 * a faster engine sound and shortens the current drive screen's last progress fill. The zone's
 * great-grandparent in the hierarchy is the drive screen root, and its name chooses both the sound
 * family and which controller component receives SetDriveTime.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class trainSoundCollider : MonoBehaviour {

    /// <summary>
    /// The entering collider is not checked, so any 2D trigger contact counts; zones with other
    /// names do nothing.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if(gameObject.name == "middleSpeed")
        {
            // icetrain and steamtrain use truck sounds, tram uses tram sounds, and every other
            // root, subway included, uses the train sounds.
            if(transform.parent.transform.parent.transform.parent.name == "icetrain"|| transform.parent.transform.parent.transform.parent.name == "steamtrain")
            {
                AudioManager.instance.PlayTrainSound("truck_sound2");
            }
            else if (transform.parent.transform.parent.transform.parent.name == "tram")
            {
                AudioManager.instance.PlayTrainSound("tram_sound2");
            }
            else
            {
                AudioManager.instance.PlayTrainSound("train_drive_away2");
            }
          
            // 4 seconds against the 6 that subwaydriveM resets to at each leg's start; the
            // highSpeed zone sets 2.
            SetdriveTime(4);
        }
        else if(gameObject.name == "highSpeed")
        {
            if (transform.parent.transform.parent.transform.parent.name == "icetrain" || transform.parent.transform.parent.transform.parent.name == "steamtrain")
            {
                AudioManager.instance.PlayTrainSound("truck_sound3");
            }
            else if (transform.parent.transform.parent.transform.parent.name == "tram")
            {
                AudioManager.instance.PlayTrainSound("tram_sound3");
            }
            else
            {
                AudioManager.instance.PlayTrainSound("train_drive_away3");
            }
           
            SetdriveTime(2);
        }
    }

    /// <summary>
    /// Dispatches by root name to that screen's controller type; a root name not listed here leaves
    /// the drive time unchanged.
    /// </summary>
    void SetdriveTime(int drivetime)
    {
        if (transform.parent.transform.parent.transform.parent.name == "bullet")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<bulletM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "highspeedrail")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<highspeedrailM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "icetrain")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<ICEtrainM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "maglevtrain")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<maglevtrainM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "monorailtrain")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<monorailtrainM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "steamtrain")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<steamtrainM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "subway")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<subwaydriveM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "tram")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<tramM>().SetDriveTime(drivetime);
        }
        else if (transform.parent.transform.parent.transform.parent.name == "underseatrain")
        {
            transform.parent.transform.parent.transform.parent.GetComponent<underseatrainM>().SetDriveTime(drivetime);
        }
    }
}
