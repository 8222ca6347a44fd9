/*
 * Marks a button as Previous or Next, with NotDefined as the zero default.
 */
namespace ETFXPEL
{
    public enum ButtonTypes
    {
        NotDefined,
        Previous,
        Next
    }
}
