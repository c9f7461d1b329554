/*
 * Publishes a static instance in Awake and stores a continent name passed to SetCurrentContinent.
 */
using UnityEngine;

public class ContinentLockManager : MonoBehaviour {

	public static ContinentLockManager instance;

	private string CurrentContinent;

	void Awake()
	{
		instance = this;
	}

	public void ShowLock()
	{
	}

	public void SetCurrentContinent(string Continentname)
	{
		CurrentContinent = Continentname;
	}
}
