using UnityEngine;

namespace MiniGames.BoatRider
{
    /// <summary>
    /// A pickup on the river: touching it gives the boat a coin, a shield, a gas boost or a magnet,
    /// then it disappears. Coins pulled by an active magnet fly to the boat.
    /// </summary>
    public class BRPowerUps : MonoBehaviour
    {
        public enum PowerUpTypes { Coin, Shield, Gas, Magnet }

        public PowerUpTypes powerUpType;
        public GameObject collectEffect;
        public float magnetPullSpeed = 20f;

        private Transform magnetTarget;

        public void InitializePowerUp(Transform boat)
        {
            BRBoatControllers boatController = boat.GetComponent<BRBoatControllers>();
            if (boatController == null)
            {
                return;
            }

            switch (powerUpType)
            {
                case PowerUpTypes.Coin:
                    boatController.AddCoin();
                    break;
                case PowerUpTypes.Shield:
                    boatController.EnableShield();
                    break;
                case PowerUpTypes.Gas:
                    boatController.FillUpGas();
                    break;
                case PowerUpTypes.Magnet:
                    boatController.EnableMagnet();
                    break;
            }

            if (collectEffect)
            {
                GameObject effect = Instantiate(collectEffect, transform.position, Quaternion.identity);
                effect.SetActive(true);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Sent by the boat's magnet to trigger colliders in range; only coins follow it.
        /// </summary>
        private void SetCoinMagnet(Transform boat)
        {
            if (powerUpType == PowerUpTypes.Coin)
            {
                magnetTarget = boat;
            }
        }

        private void Update()
        {
            if (magnetTarget == null)
            {
                return;
            }
            transform.position = Vector3.MoveTowards(transform.position, magnetTarget.position, magnetPullSpeed * Time.deltaTime);
        }
    }
}
