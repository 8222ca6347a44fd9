/*
 * Selection reasons from None 0 to 9: click and multi-select, each with an append variant, undo,
 * redo, two call-based reasons, and pre-select customization.
 */
namespace RLD
{
//------------------

public enum ObjectSelectReason
{
None                = 0,
Click               = 1,
ClickAppend         = 2,
MultiSelect         = 3,
MultiSelectAppend   = 4,
Undo                = 5,
Redo                = 6,
AppendToSelectionCall = 7,
SetSelectedCall     = 8,
PreSelectCustomize  = 9
}

//------------------

} // end namespace
