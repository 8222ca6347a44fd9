/*
 * Context menu item contract: holds its ContextMenuManager and reacts to selection changes.
 */
namespace MeadowGames.UINodeConnect4.UICContextMenu {

    public interface IContextItem {
        public ContextMenuManager ContextMenu { get; set; }
        void OnChangeSelection();
    }

}
