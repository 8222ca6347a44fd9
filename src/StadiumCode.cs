/*
 * Manages the stadium scene around its single ball. Instance is set in Awake and cleared in
 * OnDestroy, and BallStadium uses it to check that a stadium exists. On clients, a left click
 * calls ShootBall. That sends the server a shoot command only when the local net id owns the ball.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StadiumCode : NetworkBehaviour
{ 

    /// <summary>
    /// Holds the last stadium to wake; it is null outside a stadium or after its destruction.
    /// </summary>
    public static StadiumCode Instance;


    [SerializeField] private AudioSource musicPlayer;
    [SerializeField] private AudioSource soundPlayer;
    [SerializeField] private AudioClip[] sounds;

    public BallStadium _createdBall;


    [SerializeField] private SceneContent _sceneContent;
    [SerializeField] private GameConfig _gameConfig;
    [SerializeField] private BallStadium _ballStadium;
    [SerializeField] private GoalStadium _goalStadium1;
    [SerializeField] private GoalStadium _goalStadium2;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Waits a second, then polls every half second until a BallStadium exists, since the networked
    /// ball may arrive after this object starts.
    /// </summary>
    IEnumerator Start()
    {
        InitializeStadium();
        yield return new WaitForSeconds(1);
        while(_createdBall == null)
        {
            _createdBall = FindObjectOfType<BallStadium>();
            yield return new WaitForSeconds(.5f);
        }

    }


    private void InitializeStadium()
    {
        GameConfig.Get().IsServer();
    }

    private void SpawnBall()
    {
        // The copy is parented like the template and spawned on the network before it is
        // positioned and activated.
        var go = GameObject.Instantiate(_ballStadium.gameObject, _ballStadium.transform.parent);
        NetworkServer.Spawn(go);
        go.transform.localPosition = transform.position
            + new Vector3(.14f, 1f, -.37f);


        go.SetActive(true);
        _createdBall = go.GetComponent<BallStadium>();


    }

    private void Update()
    {
        // Input is read only on clients; the server acts through the command instead.
        if(_gameConfig.IsServer())
        {
            return;
        }

        if(Input.GetMouseButtonDown(0))
        {
            ShootBall();
        }
    }

    public void ShootBall()
    {
        
        if(_createdBall == null)
        {
            return;
        }

        var netId = _sceneContent.MyNetId.ToString();
        
        // Checked again on the server, but filtering here avoids sending commands that would be
        // rejected.
        if(_createdBall.ownerNetId != netId)
        {
            return;
        }

        _createdBall.CmdShootBallOnServerForMe(netId);
    }

}
