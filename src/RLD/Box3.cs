/*
 * Box geometry enums and a face record: corners 0 to 3 lie on the front face and 4 to 7 on the
 * back, plus six faces, face area kinds, and BoxFaceDesc pairing a face with its Plane and center.
 */
using UnityEngine;

namespace RLD
{
//------------------------------

public enum BoxCorner
{
    FrontTopLeft = 0,
    FrontTopRight = 1,
    FrontBottomRight = 2,
    FrontBottomLeft = 3,
    BackTopLeft = 4,
    BackTopRight = 5,
    BackBottomRight = 6,
    BackBottomLeft = 7
}

//------------------------------

public enum BoxFace
{
    Front = 0,
    Back = 1,
    Left = 2,
    Right = 3,
    Bottom = 4,
    Top = 5
}

//------------------------------

public enum BoxFaceAreaType
{
    /// <summary>
    /// Invalid is 0, so a default-initialized value reads as Invalid.
    /// </summary>
    Invalid = 0,
    Quad = 1,
    Line = 2
}

public struct BoxFaceDesc
{
public BoxFace Face;
public Plane   Plane;
public Vector3 Center;
} // end struct

//------------------------------

} // end namespace
