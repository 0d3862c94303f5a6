// Stand-in for the CnSDK channel SDK (CnSDK.ASCSDKInterface): Init logs that it was called.
using UnityEngine;

namespace CnSDK
{
    public class ASCSDKInterface
    {
        public static ASCSDKInterface Instance { get; } = new ASCSDKInterface();

        public void Init() => Debug.Log("CnSDK: init");
    }
}
