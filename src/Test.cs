/*
 * Each frame, turns this object to face target around the vertical axis only. The height
 * difference is dropped, and rotation is skipped when the flattened direction is zero.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public Transform target;

    public void Update()
    {
        if (!target) return;
        var dir = target.position - transform.position;
        dir.y = 0;
        // LookRotation cannot use a zero vector, which happens when target sits directly above or
        // below.
        if (dir != Vector3.zero)
        {
            var newDir = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = newDir;
        }
    }
}
