// Stand-in for Unity's engine (UnityEngine): AndroidJavaObject / AndroidJavaClass. There is no Java VM here: every call does
// nothing; Call/GetStatic return default, but a blank Java object where one is asked for (so an asked-for app counts as installed).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string methodName, params object[] args) => Blank<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) => Blank<T>();
        private static T Blank<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
