using System;

namespace RLD
{
//
[Flags]
// NOTE: Values must be powers of 2 (i.e. {1, 2, 4, 8, 16, ...}).
public enum GizmoRotationArcFillFlags
{
    /// <summary>
    /// HasFlag(None) is always true, because every value contains the zero bits.
    /// </summary>
    None = 0b0,
    
    Area = 0b001,
    ExtremitiesBorder = 0b010,
    ArcBorder = 0b100,

    All = Area | ExtremitiesBorder | ArcBorder // NOTE: Has value of 7.
}
//
} // end namespace
