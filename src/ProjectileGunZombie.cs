using UnityEngine;

/// <summary>
/// Bullet tracer spawned at a gun's fire point: it flies in a straight line to the hit point set
/// by SetPos and is destroyed on arrival, or after maxLifeTime if it never gets there.
/// </summary>
public class ProjectileGunZombie : MonoBehaviour
{
    public float speed = 150f;
    public float maxLifeTime = 2f;

    private Vector3 targetPosition;
    private bool hasTarget;
    private float lifeTime;

    public void SetPos(Vector3 pos)
    {
        targetPosition = pos;
        hasTarget = true;
        transform.LookAt(pos);
    }

    private void Update()
    {
        lifeTime += Time.deltaTime;
        if (lifeTime >= maxLifeTime)
        {
            Destroy(gameObject);
            return;
        }
        if (!hasTarget)
        {
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
        if (transform.position == targetPosition)
        {
            Destroy(gameObject);
        }
    }
}
