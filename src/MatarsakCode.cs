/*
 * A client-only object that turns smoothly toward the local player every frame. On a server build
 * it destroys itself in Start.
 */
using TMPro;
using UnityEngine;

public class MatarsakCode : MonoBehaviour
{
    public Transform Player;
    public float speedRotation;


    void Start()
    {
        if (GameConfig.Get().IsServer())
        {
            Destroy(gameObject);
            return;
        }
        Player = ReferenceManager.Instance.playerMovments.transform;
    }
    void Update()
    {
        var dirToPlayer = (Player.position - transform.position).normalized;
        var rot = Quaternion.LookRotation(dirToPlayer);
        // RotateTowards limits each frame's turn to deltaTime times speedRotation, so
        // speedRotation is in degrees per second. At 90 with a 0.02 s frame, it turns at most 1.8
        // degrees.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, Time.deltaTime*speedRotation);
    }

}
