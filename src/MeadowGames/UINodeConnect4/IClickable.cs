/*
 * Click contract: a read-only DisableClick flag plus pointer down and up callbacks.
 */
using UnityEngine;

namespace MeadowGames.UINodeConnect4 {

    public interface IClickable {
        public bool DisableClick { get; }
        public void OnPointerDown();
        public void OnPointerUp();
    }

}
