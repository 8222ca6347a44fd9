/*
 * XZ grid contract: world plane and matrix, cell lookup from a point, and ray intersection.
 */
using UnityEngine;

namespace RLD
{
//
public interface IXZGrid
{
Plane WorldPlane { get; }

Matrix4x4 WorldMatrix { get; }

XZGridCell CellFromWorldPoint(Vector3 worldPoint);

bool Raycast(Ray ray, out float t);
}
//
} // end namespace
