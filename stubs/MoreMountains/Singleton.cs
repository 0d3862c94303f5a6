// Stand-in for MoreMountains.Tools.Singleton<T> (the runner asset's generic singleton): Instance finds
// an existing T among the loaded objects, else creates a GameObject carrying one; IsExist() only says
// whether an instance has registered itself in Awake.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static bool IsExist() => _instance != null;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var obj = new GameObject();
                        _instance = obj.AddComponent<T>();
                        obj.name = typeof(T).Name;
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }
}
