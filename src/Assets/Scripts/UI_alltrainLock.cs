/*
 * Hides this panel after refreshing the lock icons of car1 to car3 in the sibling choosetrain list
 * from LevelManager's unlock state; Awake sets the static instance.
 */
using UnityEngine;
using NBM;

public class UI_alltrainLock : MonoBehaviour
{
    public static UI_alltrainLock instance;

    private void Awake()
    {
        instance = this;
    }

    public void CloseAlltrain()
    {
        transform.parent.Find("choosetrain/content/car1/lock").gameObject.SetActive(!LevelManager.instance.isTrainunLock("car1"));
        transform.parent.Find("choosetrain/content/car2/lock").gameObject.SetActive(!LevelManager.instance.isTrainunLock("car2"));
        transform.parent.Find("choosetrain/content/car3/lock").gameObject.SetActive(!LevelManager.instance.isTrainunLock("car3"));
        transform.gameObject.SetActive(false);
    }
}
