/*
 * Abstract empty base for the game's Mirror networked behaviours.
 */
using Mirror;
using UnityEngine;

namespace ZombieWorld.Gameplay
{
    public abstract class Entity : NetworkBehaviour
    {
    }
}
