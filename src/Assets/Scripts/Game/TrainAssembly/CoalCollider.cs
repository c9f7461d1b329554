/*
 * Any 2D trigger entry shows the hidden "coal" child and plays a shovel sound, unless it is
 * already shown.
 */
using UnityEngine;

public class CoalCollider : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(!transform.Find("coal").gameObject.activeSelf)
        {
            transform.Find("coal").gameObject.SetActive(true);
            AudioManager.instance.PlaySound("shovel_coal_sound");
        }
    }
}
