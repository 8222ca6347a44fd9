namespace RLD
{
//-------------------------

///<summary>
///<para>Provides methods for responding to changes in object selection events in a RTObjectSelection.</para>
///</summary>
public interface IRTObjectSelectionListener
{
///<summary><para>Implement to determine whether the specified object select args can be selected in a RTObjectSelection.</para></summary>
bool OnCanBeSelected(ObjectSelectEventArgs selectArgs);

///<summary><para>Implement to method that gets called after an object selection in a RTObjectSelection occurs.</para></summary>
void OnSelected(ObjectSelectEventArgs selectArgs);

///<summary><para>Implement to method that gets called after an object deselection in a RTObjectSelection occurs.</para></summary>
void OnDeselected(ObjectDeselectEventArgs deselectArgs);
}

//-------------------------

} // end namespace
