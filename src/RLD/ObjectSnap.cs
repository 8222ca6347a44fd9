/*
 * Moves objects by pure translation so that a pivot point lands on a destination, while keeping
 * each object's offset from that pivot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RLD
{
    public static class ObjectSnap
    {
        public static void Snap(GameObject root, Vector3 pivot, Vector3 dest)
        {
            Transform transform = root.transform;
            Vector3 deltaToPivot = transform.position - pivot;
            transform.position = dest + deltaToPivot;
        }

        /// <summary>
        /// Every root keeps its own offset from the shared pivot, so the group moves as one.
        /// </summary>
        public static void Snap(List<GameObject> roots, Vector3 pivot, Vector3 dest)
        {
            foreach (GameObject root in roots)
            {
                Snap(root, pivot, dest);
            }
        }
    }
}
