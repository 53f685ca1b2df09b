// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass (not the real engine): there
// is no Java VM here, so, as Unity off Android, making one throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject " + className + ": no Java VM on this platform");
        }

        public void Call(string methodName, params object[] args)
        {
            throw new Exception("AndroidJavaObject: no Java VM on this platform");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new Exception("AndroidJavaObject: no Java VM on this platform");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new Exception("AndroidJavaObject: no Java VM on this platform");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new Exception("AndroidJavaObject: no Java VM on this platform");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new Exception("AndroidJavaObject: no Java VM on this platform");
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose releases the underlying Java object reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
