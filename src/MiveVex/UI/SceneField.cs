/*
 * Serializable holder of a scene object reference and a scene name string; code reads only the
 * name, through SceneName or an implicit conversion to string.
 */
using System;
using UnityEngine;

namespace MiveVex.UI
{
    [System.Serializable]
    public class SceneField
    {
        [SerializeField]
        private UnityEngine.Object m_SceneAsset;
        public string SceneName { get { return m_SceneName; } }

        public static implicit operator string(SceneField sceneField)
        {
            return sceneField.SceneName;
        }

        [SerializeField]
        private string m_SceneName = "";
    }
}
