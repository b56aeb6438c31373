// Stand-in of Unity's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): there is no
// Android and no Java VM here, so every call does nothing and every result is the default value.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static partial class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return -1;
        }
    }
}
