/*
 * Drag contract: a settable EnableDrag flag and an OnDrag callback.
 */
using UnityEngine;

namespace MeadowGames.UINodeConnect4 {

    public interface IDraggable {
        public bool EnableDrag { get; set;  }
        public void OnDrag();
    }

}
