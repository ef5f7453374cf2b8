// Stand-in for the phone app's com.unity3d.player.UnityPlayer: the app's current activity and the
// UnitySendMessage way back into the player.
using UnityEngine;

namespace AndroidApp
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    internal static class UnityPlayer
    {
        public static readonly MainActivity currentActivity = new MainActivity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            JavaBridge.UnitySendMessage(gameObjectName, methodName, message);
        }
    }
}
