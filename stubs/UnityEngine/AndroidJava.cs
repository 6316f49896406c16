// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass, Unity's bridge to Java objects and
// classes of the Android player through JNI. There is no Java VM here, and the game reaches these only
// when Application.platform is Android, which the stand-in never is (it is LinuxEditor). What it does:
// constructing either throws PlatformNotSupportedException, as there is no Java class to bind to, so
// no instance ever exists; the members the game calls are declared so that its Android paths compile.
// Left out: JNI, fields, the rest of the bridge (CallStatic, Get, Set, AndroidJavaProxy, AndroidJNI).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw NoJava(className);
        }

        internal static PlatformNotSupportedException NoJava(string className)
        {
            return new PlatformNotSupportedException("No Java VM: " + className + " exists only in Unity's Android player");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw NoJava(GetType().Name);
        }

        public void Call(string methodName, params object[] args)
        {
            throw NoJava(GetType().Name);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw NoJava(GetType().Name);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
