// Stand-in for the SuperSDK billing plug-in's SuperSDKManager: there is no billing here, so every purchase answers unpaid.
using System.Text.Json;
using UnityEngine;

namespace com.dataeye.apptutti.supersdk
{
    public static class SuperSDKManager
    {
        public const string FailReason = "Billing is not available in this build";

        // Sends payResult to the GameObject of that name, at once, with result false.
        public static void BuyCandys(int index, string objectName)
        {
            GameObject buyer = GameObject.Find(objectName);
            if (buyer == null)
            {
                Debug.LogWarning("SuperSDKManager.BuyCandys: no GameObject named " + objectName);
                return;
            }
            string message = "{\"result\":false,\"failReason\":" + JsonSerializer.Serialize(FailReason)
                + ",\"payIndex\":" + index + "}";
            buyer.SendMessage("payResult", message);
        }
    }
}
