/*
 * Runs a networked ball that a player can carry and kick, with physics only on the server. On the
 * server, touching a player attaches the ball to that player's feet. It zeroes the ball's motion
 * and writes the player's net id into the synced ownerNetId. Update then keeps the ball at the
 * feet and spins it, until ShootBall releases it with an impulse. Clients drop their Rigidbody and
 * follow the carrier's foot point in LateUpdate. The ownerNetId hook finds the carrier by net id.
 */
using Mirror;
using StarterAssets;
using UnityEngine;
using System.Linq;

public class BallStadium : NetworkBehaviour
{
    [SerializeField] private Collider myPlayerCollider;
    [SerializeField] private PlayerMovments myPlayerMovments;
    [SerializeField] private float rotateSpeed = 350;
    /// <summary>
    /// In ShootBall, y is added to the player's forward vertical and x then scales the whole
    /// vector.
    /// </summary>
    public Vector2 ShootPower = new Vector2(2, 1.5f);

    /// <summary>
    /// Empty means nobody carries the ball; otherwise it holds the carrier's netId as text, and the
    /// hook runs on each change.
    /// </summary>
    [SyncVar(hook = nameof(OnOwnerNetIdChanged))]
    public string ownerNetId = "";


    private GameConfig _gameConfig;
    private Rigidbody _rigidbody;
    private string myNetId;

    void Start()
    {
        _gameConfig = GameConfig.Get();
        _rigidbody = GetComponent<Rigidbody>();


        if (!_gameConfig.IsServer())
        {
            // Without a Rigidbody, clients simulate no physics and only follow the positions they
            // are given.
            Destroy(_rigidbody);
            transform.parent = gamemanager.Instance.transform;
            myNetId = SceneContent.Get().MyNetId.ToString();
        }

        lastPosition = this.transform.position;

    }
    void Update()
    {
        if (!_gameConfig.IsServer())
        {
            return;
        }

        if (myPlayerMovments)
        {
            SetPosAndRotOnOnPlayer();
            return;
        }

        // An owner with no carrier reference is an inconsistent state, so the server releases the
        // ball.
        if (!string.IsNullOrEmpty(ownerNetId))
        {
            ReleaseMyPlayer();
            return;
        }
        
    }
    void LateUpdate()
    {
        if(_gameConfig.IsServer())
        {
            return;
        }

        if(StadiumCode.Instance == null)
        {
            return;
        }

        if (myPlayerMovments)
        {
            transform.position = myPlayerMovments._ballPositionOnFeet.position;
            return;
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdShootBallOnServerForMe(string netId)
    {
        ShootBall(netId);
    }
    public void ShootBall(string netId)
    {
        if(!myPlayerMovments)
        {
            return;
        }

        // The command needs no authority, so any client may call it; only the current owner's id
        // gets past this check.
        if(netId != ownerNetId)
        {
            return;
        }
         
        // Read before ReleaseMyPlayer, which clears myPlayerMovments.
        Vector3 forward = myPlayerMovments.transform.forward;
        ReleaseMyPlayer();

        // Example: forward (0,0,1) becomes (0,1.5,1), then times 2 gives an impulse of (0,3,2).
        forward.y += ShootPower.y;

        forward *= ShootPower.x;

        _rigidbody.AddForce(forward, ForceMode.Impulse);


    }

    private void OnTriggerEnter(Collider other)
    {
        if (!_gameConfig.IsServer())
        {
            return;
        }

        // Skips the collider already carrying the ball; any other player's collider takes the ball
        // over.
        if (myPlayerCollider != null && myPlayerCollider == other)
        {
            return;
        }


        var movments = other.GetComponentInParent<PlayerMovments>();
        if(!movments)
        {
            return;
        }

        ownerNetId = movments.netId.ToString();

        this.myPlayerCollider = other;
        this.myPlayerMovments = movments;

        // Kinematic, so setting the position each frame in Update moves it without physics pushing
        // back.
        _rigidbody.isKinematic = true;
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
    }

    private void ReleaseMyPlayer()
    {
        ownerNetId = "";
        this.myPlayerCollider = null;
        this.myPlayerMovments = null;
        _rigidbody.isKinematic = false;
    }

    private Vector3 lastPosition;
    public void SetPosAndRotOnOnPlayer()
    {
        if(!myPlayerMovments)
        {
            return;
        }


        // Despite the name, this is the distance moved since the last frame; under 0.5 units gives
        // no spin, so a slow or still carrier leaves the ball unrotated.
        var angle = (this.transform.position - lastPosition).magnitude;
        if (angle < .5f)
        {
            angle = 0;
        }

        var pos = myPlayerMovments._ballPositionOnFeet.position;
        this.transform.position = pos;
        this.transform.Rotate(myPlayerMovments.transform.right * rotateSpeed * Time.deltaTime * angle, Space.World);

        lastPosition = this.transform.position;

    }

    private void OnOwnerNetIdChanged(string _oldNetId, string _newNetId)
    {
        if (StadiumCode.Instance == null)
        {
            return;
        }


        if (string.IsNullOrEmpty(_newNetId))
        {
            myPlayerMovments = null;
        }

        // && binds tighter than ||, so a lookup runs when there is an owner but no reference, or
        // when the reference's netId differs from the owner. A failed parse leaves 0, and an
        // unmatched id keeps the current reference.
        if (!string.IsNullOrEmpty(ownerNetId) && !myPlayerMovments || myPlayerMovments && myPlayerMovments.netId.ToString() != ownerNetId)
        {
            var findObjectsOfType = FindObjectsOfType<PlayerMovments>().ToList();
            uint netiD;
            uint.TryParse(ownerNetId, out netiD);
            var  find = findObjectsOfType.Find(x => x.netId == netiD);
            if (find)
            {
                myPlayerMovments = find;
            }
        }
    }
}
