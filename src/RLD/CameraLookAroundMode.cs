/*
 * Camera look-around modes: Standard 0 or Smooth 1.
 */
namespace RLD
{
//--------------------

public enum CameraLookAroundMode
{
    Standard = 0,
    Smooth = 1
}

//--------------------

} // end namespace
