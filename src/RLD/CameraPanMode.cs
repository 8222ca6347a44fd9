/*
 * Camera pan modes: Standard 0 or Smooth 1.
 */
namespace RLD
{
//-----------------

public enum CameraPanMode
{
    Standard = 0,
    Smooth = 1
}

//-----------------

} // end namespace
