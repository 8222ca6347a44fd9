/*
 * Adds a player who enters this trigger to the linked zombie's target list, with ParticipentQeue
 * as a serializable pair of a name and a model object.
 */
using UnityEngine;

    [System.Serializable]
    public class ParticipentQeue
    {
        public string name;
        public GameObject modelObject;
    }


public class ZombiePlayerDetector : MonoBehaviour
{
    public ZombieController zombieController; 

    private void OnTriggerEnter(Collider other)
    {

        PlayerGunManager player = other.GetComponent<PlayerGunManager>();
        if (player)
        {
            // An unarmed player, whose weapon number is -1, is targeted only by a boss.
            if (player.currentWeaponNumber != -1 || zombieController.isBoss)
            {
                zombieController.AddCharacterToTargetList(player);
            }
        }
    }
}
