using UnityEngine;

/// <summary>
/// Marks a collider as a proper bullet target: BulletProjectile spawns its green hit effect on
/// objects carrying this component and the red one on anything else.
/// </summary>
public class BulletTarget : MonoBehaviour
{
}
