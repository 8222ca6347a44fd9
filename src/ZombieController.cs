/*
 * Runs a zombie whose behaviour is decided on the Mirror server, with clients only presenting it.
 * On the server, Update re-picks the nearest eligible player every 0.2 seconds, then chases,
 * attacks or patrols random waypoints through a NavMeshAgent. Damage is scaled by hit height and
 * routed through HealthModel, which calls back into GoToDeath or GoToBossDamage. On clients the
 * agent is removed; ClientRpcs replay attack, hit and death visuals and sounds. Client Update
 * shows or hides meshes and audio depending on whether ZombieEvent is active. Awake must run
 * first, since OnEnable and Start read _gameConfig, animator and agent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Mirror;
using StarterAssets;

public class ZombieController : NetworkBehaviour, IDamagable
{
	#region Variables
	public bool isBoss = false;
	public bool isDead = false;
	public List<PlayerGunManager> charactersInRange = new List<PlayerGunManager>();
	public float attackDistance = 1f;
	public float attackRate = 4;
	public int attackDamage = 15;
	public int wayPointIndex;
	public float deathAnimationTime = 6;
	public Transform headPoint;
	public Transform bodyPoint;
	public AudioClip[] damageSounds;
	public BoxCollider detectionCollider;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public SkinnedMeshRenderer[] skinnedMeshRenderers;
	public AudioSource audioPlayer;
    [SerializeField] private Transform[] wayPoints;
	public HealthModel health;
	[SerializeField] private AudioClip[] idleClips;
	[SerializeField] private AudioClip[] attackClips;
	[SerializeField] private AudioClip[] dieClips;
	[SerializeField] private AudioClip[] comingClips;
	[SerializeField] private AudioSource footSound;
	[SerializeField] private GameObject damageEffectPool;
	private NavMeshAgent agent;
	private Transform tr;
	private Animator animator;
	private Collider col;
	private Transform target;
	private float lastAttackedTime;
	private AudioSource audioSource;
	private GameConfig _gameConfig;

	#endregion

	#region Unity Methods
	/// <summary>
	/// On clients the NavMeshAgent is destroyed, so agent stays null; every use of agent sits
	/// behind a server check.
	/// </summary>
	private void Awake()
	{
		_gameConfig = GameConfig.Get();

		if (!_gameConfig.IsServer())
		{
			Destroy(GetComponent<NavMeshAgent>());

			if(isBoss)
				if(InGamePermissionManager.Instance.inZombieGame)
					ZombieEvent.Instance.PlayMrMApear();
		}
		else
		{
			Destroy(audioPlayer);//Server zombinin audio playerinin olmamali!!
			agent = GetComponent<NavMeshAgent>();
		}

		tr = transform;
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
		col = GetComponent<Collider>();
	}

	void Start()
	{
		if(_gameConfig.IsServer())
		{
			// Moves to a random waypoint different from the serialized index when there is more
			// than one, and resets health to Default.
			GetNextWayPointIndex();
			health.InitZombie(this);
		}
		else
		{
			transform.parent = ReferenceManager.Instance.transform;
		}
	}

	private void OnEnable()
	{
        if (_gameConfig.IsServer())
        {
			// The zombie starts stopped; the first server Update either chases a target or resumes
			// patrol.
			AgentMoveState(false);
		}

		col.enabled = true;
	}
    #endregion

    #region Setup Methods

    public void SetPatrolPath(Transform[] wayPoints)
	{
		this.wayPoints = wayPoints;
	}
	#endregion

	/// <summary>
	/// Keeps the moving flag, the Run animator bool and the agent's stop state in step. It is only
	/// called on the server, where agent exists.
	/// </summary>
	void AgentMoveState(bool allowMove)
	{
		moving = allowMove;
		animator.SetBool(RunAnimationBool, allowMove);
		agent.isStopped = !allowMove;
	}

	const string RunAnimationBool = "Run";
	const string CrawlAnimationBool = "Crawl";
	const string DeathAnimationTrigger = "Death";
	const string DeathIndexAnimationInt = "DeathIndex";
	const string AttackAnimationTrigger = "Attack";
	const string AttackIndexAnimationInt = "AttackIndex";
	const string HitAnimationTrigger = "Hit";


	float targetFindTimer = 0f;
	bool moving = false;


	

	void Update()
	{
		if(_gameConfig.IsServer())
		{
			if (isDead)
				return;

			// The timer throttles target search. At 60 fps it passes 0.2 on about the 13th frame,
			// and the cached target is reused in between.
			targetFindTimer += Time.deltaTime;

			if(targetFindTimer > .2f)
            {
				targetFindTimer = 0f;

				target = SelectCharacterFromList();
			}

			if (target != null)
			{
				TryFollowOrAttackPlayerCharacter();
			}
			else
			{
				// Patrol mode: the destination is only reassigned when no path is pending, so a
				// path being computed is not restarted each frame. Within 4 units of the waypoint,
				// a new one is drawn.
				AgentMoveState(true);

				Vector3 targetPos = wayPoints[wayPointIndex].position;

				if (!agent.pathPending)
				{
					agent.destination = targetPos;
				}

				if(Vector3.Distance(transform.position, targetPos) <= 4f)
				{
					GetNextWayPointIndex();
				}
			}
		}
		else//Client
		{
			CheckToPlayerToActivateMeshAndSound();
		}
	}

	/// <summary>
	/// audioPlayer.enabled serves as the "currently shown" flag, so renderers and audio toggle once
	/// per change of ZombieEvent's state rather than every frame. Footstep sound is only checked at
	/// the moment of showing.
	/// </summary>
	private void CheckToPlayerToActivateMeshAndSound()
	{
		if (ZombieEvent.Instance == null || 
			!ZombieEvent.Instance.gameObject.activeInHierarchy)
		{
			if (audioPlayer.enabled)
            {
				if(skinnedMeshRenderer != null)
					skinnedMeshRenderer.enabled = false;

				for (int i = 0; i < skinnedMeshRenderers.Length; i++)
				{
					skinnedMeshRenderers[i].enabled = false;
				}

				audioPlayer.enabled = false;
            }
		}
		else
		{
			if (!audioPlayer.enabled)
			{
				if (skinnedMeshRenderer != null)
					skinnedMeshRenderer.enabled = true;

				for (int i = 0; i < skinnedMeshRenderers.Length; i++)
				{
					skinnedMeshRenderers[i].enabled = true;
				}

				audioPlayer.enabled = true;

				if (moving)
				{
					if (footSound && !footSound.isPlaying)
					{
						footSound.Play();
					}
				}
					
				else
					if (footSound && footSound.isPlaying)
					footSound.Stop();
			}
		}
	}

	/// <summary>
	/// With two or more waypoints it redraws until the index differs. With one waypoint the index
	/// is kept; with zero the loop is skipped.
	/// </summary>
	void GetNextWayPointIndex()
    {
		int currentIndex = wayPointIndex;

		while(currentIndex == wayPointIndex && wayPoints.Length > 1)
        {
			wayPointIndex = Random.Range(0, wayPoints.Length);
		}
	}


	/// <summary>
	/// Adds a player once; repeated calls for the same player leave the list unchanged.
	/// </summary>
	public void AddCharacterToTargetList(PlayerGunManager playerGunManager)
	{
		if (!charactersInRange.Contains(playerGunManager) || isBoss)
			if (!charactersInRange.Contains(playerGunManager))
				charactersInRange.Add(playerGunManager);
	}

	/// <summary>
	/// Non-boss zombies prune players with no weapon (-1) or outside detectionCollider's bounds;
	/// bosses keep every entry. Untargetable players are skipped but stay listed. Example: armed,
	/// targetable players at 3 and 5 units return the one at 3; if none qualify, the 9999 sentinel
	/// yields null.
	/// </summary>
	Transform SelectCharacterFromList()
	{
		float minDist = Mathf.Infinity;
		int index = 9999;
		for (int i = 0; i < charactersInRange.Count; i++)
		{
			if (i >= charactersInRange.Count)
				continue;

			if (charactersInRange[i] == null)
				continue;

			if (!isBoss)
			{
				if (charactersInRange[i] == null || charactersInRange[i].currentWeaponNumber == -1)
				{
					charactersInRange.RemoveAt(i);
					// Stepping back after RemoveAt makes the element shifted into slot i get
					// checked on the next pass.
					i--;
					continue;
				}
			}

			if (!isBoss)
				if (!detectionCollider.bounds.Contains(charactersInRange[i].transform.position))
				{
					charactersInRange.RemoveAt(i);
					i--;
					continue;
				}

			if (charactersInRange[i] != null)
				if (!charactersInRange[i].canBeTargetedByZombies)
					continue;//Eger player zombilerin hedefi olmaya musait degilse demege gerek yok kardes!

			float dist = Vector3.Distance(transform.position, charactersInRange[i].transform.position);
			if (dist < minDist && charactersInRange[i].currentWeaponNumber != -1)
			{
				minDist = dist;
				index = i;
			}
		}

		if (index == 9999)
		{
			return null;
		}

		return charactersInRange[index].transform;
	}

	/// <summary>
	/// gerekli yerlerde attack edecek degilse target'a dogru gider
	/// </summary>
	void TryFollowOrAttackPlayerCharacter()
	{
		if(!_gameConfig.IsServer())
			return;

		// While in range, DoAttack runs every frame and handles its own cooldown.
		if (Vector3.Distance(tr.position, target.position) < attackDistance)
		{
			DoAttack();

			AgentMoveState(false);

			// korkunc trick
			Vector3 direction = (new Vector3(target.position.x, tr.position.y, target.position.z)) - tr.position;
			Quaternion targetRot = Quaternion.identity;
			if (direction != Vector3.zero)
			{
				targetRot = Quaternion.LookRotation(direction);
			}

			// The blend factor is angularSpeed / 100 * deltaTime; for example, 120 and 0.02 s give
			// 0.024 of the way per frame.
			tr.rotation = Quaternion.Lerp(tr.rotation, targetRot, agent.angularSpeed / 100 * Time.deltaTime);
		}
		else if (target != null)
		{
			// sample find online
			Vector3 targetPosition = target.position;// burda sample yap
			if (NavMesh.SamplePosition(targetPosition, out NavMeshHit hit, 5, NavMesh.AllAreas))// yaf agar targetPosition navmesh uzerinde degil ise en yakin navmesh nokta buluyor
			{
				targetPosition = hit.position;
			}
			// If no NavMesh point lies within 5 units, the raw target position is used.
			agent.destination = targetPosition;
			AgentMoveState(true);
		}
	}

	/// <summary>
	/// Server-side death, reached from HealthModel. Setting isDead stops Update and ApplyDamage,
	/// the destroy is scheduled, and the killer gains 1 zombieScore. sourceObject needs
	/// NetworkIdentity and PlayerMovments components.
	/// </summary>
	public void GoToDeath(GameObject sourceObject)
    {
		AgentMoveState(false);

		animator.SetTrigger(DeathAnimationTrigger);
		animator.SetInteger(DeathIndexAnimationInt, Random.value > .5f ? 1 : 0);

		isDead = true;

		StartCoroutine(Death());
		col.enabled = false;

		// netId is a uint cast to int for the RPC; clients compare it as a string against their
		// own id.
		int sourceId = (int)sourceObject.GetComponent<NetworkIdentity>().netId;

		sourceObject.GetComponent<PlayerMovments>().zombieScore += 1;

		RpcGoToDeath(sourceId);
	}

	[ClientRpc]
	void RpcGoToDeath(System.Int32 netId)
	{
		if (ZombieEvent.Instance == null ||
			!ZombieEvent.Instance.gameObject.activeInHierarchy)
			return;

		col.enabled = false;
		animator.SetTrigger(DeathAnimationTrigger);
		animator.SetInteger(DeathIndexAnimationInt, Random.value > .5f ? 1 : 0);

		PlayAudio(dieClips[Random.Range(0, dieClips.Length)], false);

		// Only the killer's own client runs the kill callback; other clients just play the death
		// visuals.
		if(netId + "" == SceneContent.Get().MyNetId + "")
        {
			ZombieEvent.Instance.I_Killed_A_Zombie();
		}
    }

	/// <summary>
	/// Called by HealthModel each time a source's damage tally on a boss reaches 100; only that
	/// player's client is notified.
	/// </summary>
	public void GoToBossDamage(GameObject sourceObject)
    {
		int sourceId = (int)sourceObject.GetComponent<NetworkIdentity>().netId;

		RpcGoToBossDamage(sourceId);
	}

	[ClientRpc]
	void RpcGoToBossDamage(System.Int32 netId)
	{
		if (ZombieEvent.Instance == null ||
			!ZombieEvent.Instance.gameObject.activeInHierarchy)
			return;

		if (netId + "" == SceneContent.Get().MyNetId + "")
		{
			ZombieEvent.Instance.I_Damaged_Zombie_Boss();
		}
	}



	/// <summary>
	/// After deathAnimationTime seconds (6 by default), NetworkServer.Destroy removes the zombie on
	/// the server and on all clients.
	/// </summary>
	IEnumerator Death()
	{
		yield return new WaitForSeconds(deathAnimationTime);
		NetworkServer.Destroy(gameObject);
	}

	public void ApplyDamage(int damage, Vector3 damagePoint, GameObject sourceDealDamage)
	{
		if (!_gameConfig.IsServer())
			return;

		if (isDead)
			return;

		// Head is checked before body. Example with 15 damage: above headPoint it becomes 30,
		// between bodyPoint and headPoint it becomes (int)22.5 = 22, and below both it stays 15.
		if (damagePoint.y > headPoint.position.y)
		{
			damage *= 2;
		}
		else if (damagePoint.y > bodyPoint.position.y)
		{
			damage = (int)(damage * 1.5f);
		}

		health.ApplyDamage(sourceDealDamage ,damage);
		animator.SetTrigger(HitAnimationTrigger);
		RpcPlayDamageEffect(damagePoint);
	}

	[ClientRpc]
	public void RpcPlayDamageEffect(Vector3 damagePoint)
	{
		if (ZombieEvent.Instance == null ||
			!ZombieEvent.Instance.gameObject.activeInHierarchy)
			return;

		// Each hit instantiates a fresh copy of damageEffectPool at the hit point; this method
		// does not remove it.
		GameObject effect = Instantiate(damageEffectPool);
		effect.transform.position = damagePoint;
		effect.gameObject.SetActive(true);

		AudioSource.PlayClipAtPoint(damageSounds[Random.Range(0, damageSounds.Length)], transform.position, Settings.Get().soundVolume);
	}

	#region ANIMATIONS


	/// <summary>
	/// gereken zamanda animation trigger eder.
	/// </summary>
	void DoAttack()
	{
		if(!_gameConfig.IsServer())
			return;

		// The cooldown only counts down while DoAttack is called, which means while the target is
		// in range. With attackRate 4, an attack comes every 4 seconds of in-range time, and
		// leaving range pauses the count.
		if (lastAttackedTime > 0)
		{
			lastAttackedTime -= Time.deltaTime;
			return;
		}

		lastAttackedTime = attackRate;
		// Server and clients each draw their own random attack index, so the chosen animation can
		// differ between them.
		animator.SetInteger(AttackIndexAnimationInt, Random.value > .5f ? 0 : 1);
		animator.SetTrigger(AttackAnimationTrigger);

		RpcPlayAttackSoundAndAnimation();
	}

	[ClientRpc]
	public void RpcPlayAttackSoundAndAnimation()
	{
		if (ZombieEvent.Instance == null ||
			!ZombieEvent.Instance.gameObject.activeInHierarchy)
			return;

		PlayAudio(attackClips[Random.Range(0, attackClips.Length)], false);

		animator.SetInteger(AttackIndexAnimationInt, Random.value > .5f ? 0 : 1);
		animator.SetTrigger(AttackAnimationTrigger);
	}

	/// <summary>
	/// hedeflenen playera damage vurur
	/// </summary>
	public void Attack()
	{
		// Damage is dealt here, not in DoAttack: attackDamage goes to the target's IDamagable when
		// within attackDistance, and a boss hits at any distance. The target's own position is
		// passed as the damage point.
		if (!_gameConfig.IsServer())
			return;

		if (target && target.GetComponent<IDamagable>() != null)
		{
			if (Vector3.Distance(transform.position, target.position) < attackDistance || isBoss)
				target.GetComponent<IDamagable>().ApplyDamage(attackDamage, target.transform.position, gameObject);
		}
	}

	/// <summary>
	/// Client-only and gated on ZombieEvent being active. Each call stops the current clip, so a
	/// new sound cuts off the previous one, and volume is re-read from Settings.
	/// </summary>
	void PlayAudio(AudioClip clip, bool loop)
    {
		if (_gameConfig.IsServer())
			return;

		if (ZombieEvent.Instance == null ||
			!ZombieEvent.Instance.gameObject.activeInHierarchy)
			return;

		audioSource.Stop();
		audioSource.loop = loop;
		audioSource.clip = clip;
		audioSource.volume = Settings.Get().soundVolume;
		audioSource.Play();
	}
	#endregion
}
