/*
 * Scene gizmo contract exposing its owning Gizmo and its scene Camera.
 */
using UnityEngine;

namespace RLD
{
//
public interface ISceneGizmo
{
Gizmo OwnerGizmo { get; }

Camera SceneCamera { get; }
}
//
} // end namespace
