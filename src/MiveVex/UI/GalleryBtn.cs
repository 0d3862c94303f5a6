/*
 * Tags an object that must also carry a Collider with a chapter number; the class has no logic of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

using MoreMountains.Tools;
using MiveVex.UI;


namespace MiveVex.UI
{
    [RequireComponent(typeof(Collider))]

    public class GalleryBtn : MonoBehaviour
    {
        public int chapterID;
    }
}
