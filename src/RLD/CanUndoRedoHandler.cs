namespace RLD
{
//--------------------

public delegate void CanUndoRedoHandler(UndoRedoOpType undoRedoOpType, YesNoAnswer answer);

//--------------------

} // end namespace
