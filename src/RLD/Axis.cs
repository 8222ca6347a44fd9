/*
 * Axis names X, Y and Z as 0 to 2, and a Positive or Negative sign.
 */
namespace RLD
{
//------------------------------

public enum Axis
{
    X = 0,
    Y = 1,
    Z = 2
}

//------------------------------

public enum AxisSign
{
    Positive = 0,
    Negative = 1
}

//------------------------------

} // end namespace
