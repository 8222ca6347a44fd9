/*
 * On the server the maze object is destroyed. On clients, the parent of the Swag component, which
 * is searched for among inactive objects too, is activated at start and deactivated when this
 * component is disabled.
 */
using UnityEngine;
using Mirror;


public class NatureCode : MonoBehaviour
{
    public GameObject mazeObject;
    private void Start()
    {
        if (GameConfig.Get().IsServer())
        {
            Destroy(mazeObject);
            return;
        }


        var mazeComponent = FindObjectOfType<Swag>(true);
        if (mazeComponent)
        {
            mazeComponent.transform.parent.gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        // OnDisable still runs on the server, where no Swag is expected after the maze is
        // destroyed, and the null check covers that.
        var mazeComponent = FindObjectOfType<Swag>(true);
        if (mazeComponent)
        {
            mazeComponent.transform.parent.gameObject.SetActive(false);
        }
    }
}
