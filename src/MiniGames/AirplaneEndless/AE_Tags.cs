/*
 * String constants for tag names, so every comparison uses one shared spelling: Player, PowerUp,
 * Passage, Rock, Enemy, Coin, Health, Destroyer and BombPickup.
 */
namespace MiniGames.AirplaneEndless {
    public static class AE_Tags {

        public const string Player = "Player";
        public const string PowerUp = "PowerUp";
        public const string Passage = "Passage";
        public const string Rock = "Rock";
        public const string Enemy = "Enemy";
        public const string Coin = "Coin";
        public const string Health = "Health";
        public const string Destroyer = "Destroyer";
        public const string BombPickup = "BombPickup";
    }
}
