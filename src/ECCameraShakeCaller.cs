/*
 * Sets the shared static shake duration and amount once at Start, which ECCameraShake's Update
 * then plays out and decays.
 */
using StarterAssets;
using UnityEngine;

public class ECCameraShakeCaller : MonoBehaviour
{
    public float ProjectileShakeDuration = 0.08f;
    public float ProjectileShakeAmount = 0.1f;

    void Start()
    {
        ECCameraShake.shakeDuration = ProjectileShakeDuration;
        ECCameraShake.shakeAmount = ProjectileShakeAmount;
       
    }

    void Update()
    {

        

    }

}
