// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and, behind it, the
// vendor's Java SDK: UnityPlayer.currentActivity, the payment class and the game-centre API class.
// No network and no payment service here: every method answers plainly from its arguments; a
// charge always ends unpaid (handleResult("2") sent to the object holding JavaInterface, next
// frame, as the Java side would); no mail, no switches, no more-games; exitGame ends the host's run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made, "Class.method", for tests to read.</summary>
        public static readonly List<string> Calls = new List<string>();
        /// <summary>Only a test's own call may set this: the payment service then answers paid.</summary>
        public static bool AnswerPaidForTests;

        internal readonly string className;
        internal AndroidJavaObject(string className) { this.className = className; }
        public void Dispose() { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Answer(methodName, args, typeof(ReturnType)); }
        public void CallStatic(string methodName, params object[] args) { Answer(methodName, args, typeof(void)); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Answer(methodName, args, typeof(ReturnType)); }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject("activity");
            throw new Exception("AndroidJavaException: no static field " + fieldName + " in " + className);
        }

        object Answer(string method, object[] args, Type type)
        {
            Calls.Add(className + "." + method);
            switch (method)
            {
                case "doCharge":
                    Engine.Post(() => SendTo("JavaInterface", "handleResult", AnswerPaidForTests ? "1" : "2"));
                    break;
                case "getResult":
                    return AnswerPaidForTests ? 1 : 2;
                case "exitGame":
                    Engine.QuitRequested = true;
                    break;
                case "getPacksListT":
                    // No network: the game switches come back empty.
                    Engine.Post(() => SendTo("SDKLinkUI", (string)args[0], ""));
                    break;
                case "isMusicon":
                    return true;
                case "getApkVersionCode":
                    return 1;
            }
            if (type == typeof(void)) return null;
            if (type == typeof(string)) return "";
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>The Java side's UnitySendMessage, to the object holding the named script.</summary>
        static void SendTo(string scriptName, string method, string arg)
        {
            foreach (GameObject root in Engine.roots.ToArray())
                foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (c.GetType().Name == scriptName)
                    {
                        c.gameObject.SendMessage(method, arg);
                        return;
                    }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
