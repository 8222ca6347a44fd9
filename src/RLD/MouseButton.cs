/*
 * Mouse buttons Left 0, Right 1 and Middle 2, with None last at 3.
 */
namespace RLD
{
//----------------

public enum MouseButton
{
Left   = 0,
Right  = 1,
Middle = 2,
None   = 3
}

//----------------

} // end namespace
