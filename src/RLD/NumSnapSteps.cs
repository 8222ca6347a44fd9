/*
 * Snap step counts as float and int, signed and absolute, plus the absolute fractional part.
 */
namespace RLD
{
//-----------------------

public struct NumSnapSteps
{
public float FltNumSteps;
public float AbsFltNumSteps;

public int IntNumSteps;
public int AbsIntNumSteps;

public float AbsFracSteps;
} // end struct

//-----------------------

} // end namespace
