// Stand-in for the Unity engine's AndroidJavaObject (no Java bridge): each call is recorded in
// Engine.AndroidCalls as "<object>.<method>(<args>)".
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string javaName;

        internal AndroidJavaObject(string name)
        {
            javaName = name;
        }

        public void Call(string methodName, params object[] args)
        {
            Engine.AndroidCalls.Add(javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(javaName + "." + fieldName);
            }
            return default(T);
        }
    }
}
