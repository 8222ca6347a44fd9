/*
 * Selection contract: an EnableSelect flag with Select, Unselect and Remove methods.
 */
namespace MeadowGames.UINodeConnect4 {

    public interface ISelectable {
        public bool EnableSelect { get; set;  }
        public void Select();
        public void Unselect();
        public void Remove();
    }

}
