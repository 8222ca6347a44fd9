/*
 * Plays a camera shake by firing the "CameraShakeTrigger" trigger on the assigned animator.
 */
using Mirror;
using StarterAssets;
using UnityEngine;

public class ECCameraShakeProjectile : MonoBehaviour
{
    public Animator CamerShakeAnimator;

    void Start()
    {

    }

    void Update()
    {

    }

    public void ShakeCamera()
    {
        CamerShakeAnimator.SetTrigger("CameraShakeTrigger");
    }
}
