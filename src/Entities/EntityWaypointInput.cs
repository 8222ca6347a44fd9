/*
 * Moves its entity along a waypoint path, one target per frame, through Entity2D.MoveToTarget. At
 * the last waypoint it invokes the static end callback, forces the entity's death and clears the
 * path so nothing fires twice.
 */
using System;
using UnityEngine;

namespace Entities
{
    [RequireComponent(typeof(Entity2D))]
    public class EntityWaypointInput : MonoBehaviour
    {
        private Entity2D entity;
        private Transform tr;
        private Transform[] waypoints;
        private int wayPointIndex;
        
        private static Action<Entity2D> OnEndWaypointAction;

        public static void SetEndwayPointAction(Action<Entity2D> action)
        {
            OnEndWaypointAction = action;
        }
        
        private void Awake()
        {
            entity = GetComponent<Entity2D>();
            tr = transform;
        }

        private void OnEnable()
        {
            // When enabling follows SetWaypoint, as in EntitySpawner, this resets the index to 0;
            // the entity already stands on waypoint 0, so the next Update advances to 1.
            wayPointIndex = 0;
        }

        private void Update()
        {
            if (waypoints == null)
                return;

            // Within 0.01 units counts as arrived.
            if (Vector2.Distance(tr.position, waypoints[wayPointIndex].position) >= .01f)
            {
                entity.MoveToTarget(waypoints[wayPointIndex].position);
            }
            else
            {
                if (wayPointIndex < waypoints.Length - 1)
                {
                    wayPointIndex++;
                }
                else
                {
                    OnEndWaypointAction?.Invoke(entity);
                    entity.Health.ApplyForceDeath();
                    // Clearing the path makes Update return early from now on.
                    waypoints = null;
                }
            }
        }

        public void SetWaypoint(Transform[] waypoints)
        {
            this.waypoints = waypoints;
            wayPointIndex = 0;
            // Snaps to the first waypoint and targets the second; the array needs at least one
            // element.
            tr.position = waypoints[wayPointIndex].position;
            wayPointIndex = 1;
        }
    }
}
