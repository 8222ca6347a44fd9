/*
 * Mirror network behaviour exposing its latest awakened instance statically, cleared again on
 * destroy.
 */
using Mirror;

public class ServerValuesManager : NetworkBehaviour
{
    public static ServerValuesManager Instance;
    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void MirrorProcessed() { }
}
