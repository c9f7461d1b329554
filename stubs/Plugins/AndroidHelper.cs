// Stands in for the native bridge AndroidHelper: getObj() gives the game's Android activity object.
using UnityEngine;

public class AndroidHelper
{
    private static AndroidJavaObject obj = new AndroidJavaObject();

    public static AndroidJavaObject getObj()
    {
        return obj;
    }
}
