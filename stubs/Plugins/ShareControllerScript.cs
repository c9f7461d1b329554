// Stands in for the native share plug-in ShareControllerScript. Nothing is ever shared, so nothing is
// reported back to the named game object.
public class ShareControllerScript
{
    public void SetGameObjectNameForShare(string name)
    {
    }
}
