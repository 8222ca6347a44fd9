namespace RLD
{
//----------------------------

///<summary>
///<para>Provides methods for responding to transform gizmo events in a RTGizmo3DController.</para>
///</summary>
public interface IRTTransformGizmoListener
{
///<summary><para>Implement to determine whether the target gizmo can be transformed.</para></summary>
bool OnCanBeTransformed(Gizmo transformGizmo);

///<summary><para>Implement to method that gets called after the target gizmo is transformed.</para></summary>
void OnTransformed(Gizmo transformGizmo);
}

//----------------------------

} // end namespace
