/*
 * Contract for gizmo controllers that accept a collection of target GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RLD
{
//
public interface IObjectCollectionGizmoController
{
void SetTargetObjectCollection(IEnumerable<GameObject> targetObjectCollection);
}
//
} // end namespace
