/*
 * Triangle edges named by the two EqTrianglePoint ends: LeftTop 0, TopRight 1, RightLeft 2.
 */
namespace RLD
{
//----------------------

public enum EqTriangleEdge
{
    LeftTop = 0,
    TopRight = 1,
    RightLeft = 2
}

//----------------------

} // end namespace
