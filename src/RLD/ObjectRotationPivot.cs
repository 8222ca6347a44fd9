/*
 * Rotation pivot choices: IndividualPivot 0, IndividualCenter 1, GroupCenter 2.
 */
namespace RLD
{
//-------------------

public enum ObjectRotationPivot
{
    IndividualPivot     = 0,
    IndividualCenter    = 1,
    GroupCenter         = 2
}

//-------------------

} // end namespace
