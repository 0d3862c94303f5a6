/*
 * Calls FixedUpdateByManager on registered behaviours from this singleton's one FixedUpdate, so
 * they need no FixedUpdate of their own. Behaviours join with Add and leave with Remove. Entries
 * are keyed by GetHashCode, and only behaviours that implement IFixedUpdateByManager are stored.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

namespace MiveVex.Manager
{
    public class FixedUpdateManager : Singleton<FixedUpdateManager>
    {

        private Dictionary<int, MonoBehaviour> registedGameObject = null;
        protected override void Awake()
        {
            base.Awake();
            gameObject.name = "UpdateManager";

            if (registedGameObject == null)
                registedGameObject = new Dictionary<int, MonoBehaviour>();
        }

        public void Add(MonoBehaviour element)
        {
            // The dictionary is also created here because Add may be called before this object's
            // Awake has run.
            if (registedGameObject == null)
                registedGameObject = new Dictionary<int, MonoBehaviour>();

            if (!registedGameObject.ContainsKey(element.GetHashCode()))
            {
                if (element is IFixedUpdateByManager)
                    registedGameObject.Add(element.GetHashCode(), element);
            }

        }
        public void Remove(MonoBehaviour element)
        {
            registedGameObject.Remove(element.GetHashCode());
        }

        void FixedUpdate()
        {

            foreach (var element in registedGameObject)
            {
                // A behaviour whose GameObject is inactive in the hierarchy stays registered but
                // is skipped on each physics step.
                if (element.Value.gameObject.activeInHierarchy)
                    (element.Value as IFixedUpdateByManager).FixedUpdateByManager();
            }
        }

        void OnDestroy()
        {
            if (registedGameObject != null)
                registedGameObject.Clear();

            registedGameObject = null;
        }

    }
}
