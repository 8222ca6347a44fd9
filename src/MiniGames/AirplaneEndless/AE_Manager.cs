using UnityEngine;

namespace MiniGames.AirplaneEndless
{
    /// <summary>
    /// Airplane Endless game manager; it keeps the coin rate the mini-game hub receives from the
    /// server, so the run converts coins to Baba$ at the rate the hub shows.
    /// </summary>
    public class AE_Manager : MonoBehaviour
    {
        /// <summary>
        /// Coins needed for one Baba$.
        /// </summary>
        public int xCoinToOneBaba = 100;
    }
}
