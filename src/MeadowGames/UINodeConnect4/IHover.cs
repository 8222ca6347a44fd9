/*
 * Hover contract: a settable EnableHover flag with pointer enter and exit callbacks.
 */
namespace MeadowGames.UINodeConnect4 {

    public interface IHover {
        public bool EnableHover { get; set; }
        public void OnPointerHoverEnter();
        public void OnPointerHoverExit();
    }

}
