// Stand-in for Unity's GUIUtility.systemCopyBuffer and AndroidJavaClass/AndroidJavaObject (Unity is not on this machine); the Java side is the clipboard class AndroidBoard calls.
using System;

namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
        public T GetStatic<T>(string fieldName) { return default(T); }

        /// <summary>
        /// Only setText and getText on the clipboard class do anything, backed by systemCopyBuffer;
        /// any other call throws and GetStatic always gives default, where Unity calls into Java.
        /// </summary>
        object Invoke(string method, object[] args)
        {
            if (className == "jp.ne.donuts.uniclipboard.Clipboard" && method == "setText")
                GUIUtility.systemCopyBuffer = args.Length > 0 ? args[0] as string ?? "" : "";
            else if (className == "jp.ne.donuts.uniclipboard.Clipboard" && method == "getText")
                return GUIUtility.systemCopyBuffer;
            else
                throw new Exception("java.lang.NoSuchMethodError: " + className + "." + method);
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
