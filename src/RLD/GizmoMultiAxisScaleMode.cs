/*
 * Multi-axis scale modes: DoubleAxis 0 or Uniform 1.
 */
namespace RLD
{
//--------------------------

public enum GizmoMultiAxisScaleMode
{
    DoubleAxis = 0,
    Uniform = 1
}

//--------------------------

} // end namespace
