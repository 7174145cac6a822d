// Stand-in for Unity's engine (UnityEngine): AndroidJavaObject / AndroidJavaClass. There is no Java VM here: every call does
// nothing and every Call/GetStatic returns default (null for objects), as a missing Java class would leave the caller.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
