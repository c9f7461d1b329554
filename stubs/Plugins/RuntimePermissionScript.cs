// Stands in for the native runtime-permission plug-in RuntimePermissionScript: every request is granted,
// reported as onPermissionGranted(requestCode) to the game object named by setGameObjectName.
using UnityEngine;

public class RuntimePermissionScript
{
    private string gameObjectName;

    public void setGameObjectName(string name)
    {
        gameObjectName = name;
    }

    public void requestRuntimePermissions(int requestCode, long permissions)
    {
        GameObject.Find(gameObjectName).SendMessage("onPermissionGranted", requestCode.ToString());
    }
}
