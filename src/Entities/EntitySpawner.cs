/*
 * Takes an entity from the pool, places it on a waypoint path or at a spawn point, optionally adds
 * a death handler to its health event, and then activates it.
 */
using System;
using UnityEngine;

namespace Entities
{
    public class EntitySpawner : MonoBehaviour
    {
        [SerializeField] private Pool<Entity2D> pool;

        public void Spawn(Transform[] waypoints, Action deathEvent = null)
        {
            Entity2D entity = pool.Get;
            // Requires an EntityWaypointInput on the entity; SetWaypoint snaps it to the first
            // waypoint.
            entity.GetComponent<EntityWaypointInput>().SetWaypoint(waypoints);
            if (deathEvent != null)
                entity.Health.OnDeath += deathEvent;
            // Activation comes last, so OnEnable (health init, registration) runs after placement.
            entity.gameObject.SetActive(true);
        }

        public void Spawn(Transform spawnPoint, Action deathEvent = null)
        {
            Entity2D entity = pool.Get;
            entity.transform.position = spawnPoint.position;
            if (deathEvent != null)
                entity.Health.OnDeath += deathEvent;
            entity.gameObject.SetActive(true);
        }
    }
}
