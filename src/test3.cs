using System.Collections;
using UnityEngine;

public class test3 : MonoBehaviour
{
    /// <summary>
    /// Two seconds after starting, deactivates its own GameObject.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
    }
}
