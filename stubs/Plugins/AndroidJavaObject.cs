// Stands in for Unity's UnityEngine.AndroidJavaObject (a Java object on Android):
// Call prints "call <method> <args>" and runs nothing.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Only logs; Unity calls the Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            string line = "call " + methodName;
            foreach (object arg in args)
            {
                line += " " + arg;
            }
            Engine.Log(line);
        }
    }
}
