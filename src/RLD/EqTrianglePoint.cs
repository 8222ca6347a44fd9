/*
 * Triangle points Left 0, Top 1, Right 2, matching EqTriangleEdge's names.
 */
namespace RLD
{
//-----------------------

public enum EqTrianglePoint
{
    Left = 0,
    Top = 1,
    Right = 2
}

//-----------------------

} // end namespace
