namespace RLD
{
//------------------------

///<summary>
///<para>Provides a complete description of an undoable and clonable action, alongside its corresponding undo and redo behavior.</para>
///</summary>
public interface IUndoRedoAction
{
///<summary><para>Called in perform the initial intended action.</para></summary>
void Execute();

///<summary><para>Called when undoing this action.</para></summary>
void Undo();

///<summary><para>Called when redoing an undone action.</para></summary>
void Redo();

///<summary><para>Called when the action is about to be removed from the undo or redo stack.</para></summary>
void OnRemovedFromUndoRedoStack();
}

//------------------------

} // end namespace
