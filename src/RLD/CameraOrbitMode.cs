/*
 * Camera orbit modes: Standard 0 or Smooth 1.
 */
namespace RLD
{
//-----------------

public enum CameraOrbitMode
{
    Standard = 0,
    Smooth = 1
}

//-----------------

} // end namespace
