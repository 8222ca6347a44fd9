/*
 * Aims a tower's head at a target, either by flipping its x scale to face left or right in mirror
 * mode or by rotating it around the z axis. With limit on, the angle is clamped to limitRange, and
 * IsNotRange records whether clamping happened; AllowFire reports that flag. CanFire runs the same
 * check without rotating.
 */
using UnityEngine;

public class TowerHead : MonoBehaviour
{
    private Transform tr;

    public bool IsNotRange { get; private set; }

    [SerializeField] private bool mirror = false;

    [SerializeField] private bool limit = false;
    [SerializeField] private Vector2 limitRange = Vector2.zero;

    private void Awake()
    {
        tr = transform;
    }

    public void Rotate(Transform target)
    {
        if (mirror)
        {
            tr.localScale = new Vector2((target.position.x < tr.position.x ? 1 : -1) * Mathf.Abs(tr.localScale.x),
                tr.localScale.y);

            return;
        }

        Vector3 relative = tr.position - target.position;
        // Angle points from the target toward the head, in degrees between -180 and 180; a target
        // straight to the left gives 0.
        float angel = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;
        if (limit)
        {
            float unClampAngel = angel;

            angel = Mathf.Clamp(angel, limitRange.x, limitRange.y);

            IsNotRange = unClampAngel != angel;
        }


        tr.rotation = Quaternion.AngleAxis(angel, Vector3.forward);
    }

    public bool CanFire(Transform target)
    {
        if (!limit)
        {
            return true;
        }

        Vector3 relative = tr.position - target.position;
        float angel = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;

        float unClampAngel = angel;
        angel = Mathf.Clamp(angel, limitRange.x, limitRange.y);

        return unClampAngel == angel;
    }

    public bool AllowFire => !IsNotRange;
}
