/*
 * Removes its whole GameObject in Awake when running as the server.
 */
using UnityEngine;
public class DestroyObjectOnServer : MonoBehaviour
{
    private void Awake()
    {
        if (GameConfig.Get().IsServer())
        {
            Destroy(this.gameObject);
        }
    }
}
