/*
 * Caches the Tower component on the same object in Awake.
 */
using UnityEngine;

namespace Entities.Test
{
    public class TowerRuntimeTest : MonoBehaviour
    {
        private Tower tower;

        private void Awake()
        {
            tower = GetComponent<Tower>();
        }
    }
}
