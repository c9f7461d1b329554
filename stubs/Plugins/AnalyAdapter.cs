// Stands in for the native analytics/rating bridge AnalyAdapter. rateus() opens the store's rating page
// (Application.OpenURL prints "url market://details?id=...") and, as the SDK does when the player comes
// back, reports OnRateusSucced to the game object named by setGameObjectName.
using UnityEngine;

public class AnalyAdapter
{
    private static AnalyAdapter _instance = new AnalyAdapter();
    private string gameObjectName;

    public static AnalyAdapter getInstance()
    {
        return _instance;
    }

    public void setGameObjectName(string name)
    {
        gameObjectName = name;
    }

    public void rateus()
    {
        Application.OpenURL("market://details?id=com.example.railtransit");
        GameObject.Find(gameObjectName).SendMessage("OnRateusSucced");
    }
}
