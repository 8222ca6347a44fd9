/*
 * Distance queries over Entity2D.Entites for targeting. GetTargets returns every entity in range
 * whose type matches the filter. GetTarget returns the first in-range entity that passes
 * CanBeTarget and matches priorityFilter. Failing that, it returns the last one that matches
 * filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Entities
{
    public static class Entity2DHelper
    {
        /// <param name="filter">Target Entity type</param>
        public static Entity2D[] GetTargets(EntityType priorityFilter, EntityType filter, Vector2 origin,
            float distance)
        {
            var result = new List<Entity2D>();
            for (int i = 0; i < Entity2D.Entites.Count; i++)
            {
                if (Vector2.Distance(origin, Entity2D.Entites[i].transform.position) <= distance)
                {
                    // EntityType.Both matches from either side: an entity of type Both fits any
                    // filter, and a Both filter fits any entity.
                    if (Entity2D.Entites[i].type == filter || Entity2D.Entites[i].type == EntityType.Both || filter == EntityType.Both)
                    {
                        result.Add(Entity2D.Entites[i]);
                    }
                }
            }

            return result.ToArray();
        }
        
        /// <param name="filter">Target Entity type</param>
        /// <param name="CanBeTarget">Special condititon to check target</param>
        public static Entity2D GetTarget(EntityType priorityFilter, EntityType filter, Vector2 origin,
            float distance, Func<Transform, bool> CanBeTarget)
        {
            Entity2D target = null;
            for (int i = 0; i < Entity2D.Entites.Count; i++)
            {
                // && short-circuits, so CanBeTarget only runs for entities already within
                // distance.
                if (Vector2.Distance(origin, Entity2D.Entites[i].transform.position) <= distance && CanBeTarget.Invoke(Entity2D.Entites[i].transform))
                {
                    // A priority match ends the scan at once.
                    if (Entity2D.Entites[i].type == priorityFilter || priorityFilter == EntityType.Both)
                    {
                        target = Entity2D.Entites[i];
                        break;
                    }
                    else
                    {
                        if (Entity2D.Entites[i].type == filter || filter == EntityType.Both)
                        {
                            // There is no break, so later filter matches overwrite earlier ones:
                            // for [A, B] both matching filter, B is returned; for [A, B, C] with C
                            // matching priority, C is returned.
                            target = Entity2D.Entites[i];
                        }
                    }
                }
            }

            // Null when nothing in range qualifies.
            return target;
        }
    }
}
