// Stand-in for the Android side of Unity's player (Java class com.unity3d.player.UnityPlayer), as
// reached through the Android Java bridge: its currentActivity, and UnitySendMessage, which hands a
// message string to a method of a named GameObject on the next frame. This is a stand-in, not the
// real library.
using System.Collections.Generic;
using Egls;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly EglsActivity currentActivity = new EglsActivity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            MessagePump.Post(gameObjectName, methodName, message);
        }

        private class MessagePump : MonoBehaviour
        {
            private static MessagePump s_instance;
            private static readonly Queue<string[]> s_messages = new Queue<string[]>();

            internal static void Post(string gameObjectName, string methodName, string message)
            {
                if (s_instance == null)
                {
                    var go = new GameObject("[UnityPlayerMessages]");
                    Object.DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<MessagePump>();
                }
                s_messages.Enqueue(new[] { gameObjectName, methodName, message });
            }

            private void Update()
            {
                int count = s_messages.Count;
                while (count-- > 0)
                {
                    string[] m = s_messages.Dequeue();
                    GameObject target = GameObject.Find(m[0]);
                    if (target == null)
                    {
                        Debug.LogWarning("UnitySendMessage: no GameObject " + m[0]);
                        continue;
                    }
                    target.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
