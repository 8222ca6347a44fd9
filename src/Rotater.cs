/*
 * Spins its object every frame by the X, Y and Z rates times frame time, after optionally flipping
 * each rate's sign at start. It removes itself on a server or when disableOnMobile is set.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
    public bool disableOnMobile = false;

    public float X;
    public bool randInitX;
    public float Y;
    public bool randInitY;
    public Vector2 randomRevertY;
    public float Z;    
    public bool randInitZ;

    void Start()
    {
        if (GameConfig.Get().IsServer() || disableOnMobile)
        {
            Destroy(this);
            return;
        }

        if (randInitX)
        {
            if (Random.Range(0, 2) == 0) X *= -1;
        }

        if (randInitY)
        {
            if (Random.Range(0, 2) == 0) Y *= -1;
        }

        if (randInitZ)
        {
            if (Random.Range(0, 2) == 0) Z *= -1;
        }
    }

    void Update()
    {
        if (randomRevertY != Vector2.zero)
        {
            // The float draw is truncated to int, and Y flips whenever the result is 0. For
            // example, a range of (0, 100) flips on any draw below 1, about one frame in a
            // hundred.
            int result = (int)Random.Range(randomRevertY.x, randomRevertY.y);
            if (result == 0) Y *= -1;
        }

        transform.Rotate(new Vector3(X, Y, Z) * Time.deltaTime);
    }
}
