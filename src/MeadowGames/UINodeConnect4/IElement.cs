/*
 * IElement gives a read-only Priority and Remove; IGraphElement adds ID, SID and a color.
 */
namespace MeadowGames.UINodeConnect4 {
    public interface IElement {
        int Priority { get; }
        void Remove();
    }

    public interface IGraphElement : IElement {
        string ID { get; set; }
        string SID { get; set; }
        UnityEngine.Color ElementColor { get; set; }
    }
}
