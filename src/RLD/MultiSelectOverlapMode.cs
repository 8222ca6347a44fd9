/*
 * Multi-select overlap rules: Partial 0 or FullOverlap 1.
 */
namespace RLD
{
//--------------------

public enum MultiSelectOverlapMode
{
    Partial = 0,
    FullOverlap = 1
}

//--------------------

} // end namespace
