/*
 * When the object is selected in the editor, draws a green wire box around its MeshRenderer's
 * world bounds. It draws nothing without a renderer or with zero-size bounds.
 */
using UnityEngine;

public class Test2 : MonoBehaviour
{
    private void OnDrawGizmosSelected()
    {
        var mr = GetComponent<MeshRenderer>();
        if (mr == null || mr.bounds.size == Vector3.zero)
        {
            return;
        }

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(mr.bounds.center, mr.bounds.size);
    }
}
