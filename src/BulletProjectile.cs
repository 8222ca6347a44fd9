/*
 * A projectile that flies straight ahead at a fixed 50 units per second. On its first trigger
 * contact it spawns a green or red hit effect, then destroys itself.
 */
using UnityEngine;

public class BulletProjectile : MonoBehaviour
{
	[SerializeField] private Transform vfxHitGreen;
	[SerializeField] private Transform vfxHitRed;
	private Rigidbody bulletRigidbody;
	private void Awake()
	{
		bulletRigidbody = GetComponent<Rigidbody>();
	}

	private void Start()
	{
		float BULLET_SPEED = 50f;
		bulletRigidbody.velocity = transform.forward * BULLET_SPEED;
	}

	private void OnTriggerEnter(Collider other)
	{
		// A green effect marks a collider with a BulletTarget component; any other collider gets
		// the red one.
		if (other.GetComponent<BulletTarget>() != null)
			Instantiate(vfxHitGreen, transform.position, Quaternion.identity);
		else
			Instantiate(vfxHitRed, transform.position, Quaternion.identity);

		Destroy(gameObject);
	}
}
