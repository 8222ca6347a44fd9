/*
 * Selection manipulation sessions: None 0, Grab 1, GridSnap 2, Object2ObjectSnap 3.
 */
namespace RLD
{
//--------------------------

public enum ObjectSelectionManipSession
{
None               = 0,
Grab               = 1,
GridSnap           = 2,
Object2ObjectSnap  = 3
}

//--------------------------

} // end namespace
