/*
 * Event kinds: pointer, drag and hover input, the delete key, node and connection changes, and
 * element selection changes.
 */
namespace MeadowGames.UINodeConnect4 {

    public enum UICEventType {
        OnPointerDown,
        OnDrag,
        OnPointerUp,
        OnDeleteKeyPressed,
        OnPointerHoverEnter,
        OnPointerHoverExit,
        OnConnectionCreated,
        OnConnectionRemoved,
        NodeAdded,
        NodeRemoved,
        ConnectionAdded,
        ConnectionRemoved,
        OnElementSelected,
        OnElementUnselected
    }

}
