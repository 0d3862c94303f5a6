// Stand-in for the CnSDK channel SDK (CnSDK.ASCSDKInterface): Init records that it was called.
using UnityEngine;

namespace CnSDK
{
    public class ASCSDKInterface
    {
        public static ASCSDKInterface Instance { get; } = new ASCSDKInterface();
        public bool Initialized { get; private set; }

        static ASCSDKInterface() { Engine.OnReset += () => Instance.Initialized = false; }

        public void Init() { Initialized = true; Debug.Log("CnSDK: init"); }
    }
}
