// Stands in for the native bridge InternalAdapter: a toast prints "toast <text>".
using UnityEngine;

public class InternalAdapter
{
    private static InternalAdapter _instance = new InternalAdapter();

    public static InternalAdapter getInstance()
    {
        return _instance;
    }

    public void makeToast(string text)
    {
        Engine.Log("toast " + text);
    }
}
