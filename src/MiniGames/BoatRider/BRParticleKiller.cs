/*
 * Destroys its GameObject once the ParticleSystem on the same object stops being alive; without
 * one, it removes only this component.
 */
using UnityEngine;

namespace MiniGames.BoatRider
{
    public class BRParticleKiller : MonoBehaviour
    {
        private ParticleSystem ps;
        void Start()
        {
            ps = transform.GetComponent<ParticleSystem>();
            if (!ps)
            {
                Destroy(this);
            }
        }

        void Update()
        {
            // IsAlive() with no argument also counts child particle systems.
            if (ps.IsAlive())
                return;

            Destroy(gameObject);

        }
    }
}
