/*
 * Controls one pooled enemy through a single life. While it is alive, Update measures how many
 * seconds remain before the player reaches it and fires run and attack animations for each
 * EnemyType. OnHit turns off the animator, turns the body into a velocity-driven ragdoll, adds a
 * point and sprays blood. When the player is dead, the enemy turns toward the player, aligns and
 * plays its eat animation. After SpawnPointDisabled sets Hide, LateUpdate waits until the spine is
 * off camera, resets the ragdoll and calls ReleaseMe to return the object to its cache. The
 * expected order is OnSpawn, then frame updates, optionally OnHit, then SpawnPointDisabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class StairDismount : MonoBehaviour
{
    /// <summary>
    /// Only values 1 to 5 ever call Attack: 1 is chop, 2 is double chop, 3 is spin, 4 uses
    /// ArcherController and 5 uses MageController.
    /// </summary>
    public int EnemyType = 0;
    /// <summary>
    /// Limb scripts read this flag. While it is false their contacts spawn no blood and never set
    /// Explode. OnHit sets it and LateUpdate restores it to true.
    /// </summary>
    public bool CanEmit = true;

    //Тайм кейдж для анализа силы удара
    private float impactEndTime;
    public Vector3 impact;

    private Rigidbody impactTarget;

    //Очки для монстра
    public int score;

    //Имя кэша, в который возвращается враг
    public string CacheName = string.Empty;
    //Кэш для выпадения монеток
    private ObjectCache cache;

    // Rigidbody's in our model
    private Rigidbody[] rigidBodies;
    //Сами компоненты и их флаги
	public Rigidbody mainRRigidBody;
    /// <summary>
    /// Its collider bounds decide when a hidden enemy counts as off screen.
    /// </summary>
    public Rigidbody spineRig;
    public Rigidbody headRig;
    /// <summary>
    /// OnHit sets this once per life, and further hits are ignored until LateUpdate clears it.
    /// </summary>
    public bool IsHit = false;
    public bool Explode = false;
    
	//Флаги для отключения монстра
	public bool Hide = false;    	
	/// <summary>
	/// The approach and attack logic in Update runs only while this is true. OnSpawn sets it and
	/// OnHit clears it.
	/// </summary>
	public bool IsAlive = false;
	bool isAirHit = false;
	/// <summary>
	/// Once set, the slowdown check in Update stops, so the limbs are put to sleep only once per
	/// hit.
	/// </summary>
	bool isBreaking = false;

    //Компонент аниматора
    public Animator anim;

    //Коллаидер рагдолла
    public Collider RagdollCollider;

    public System.Action OnRelease;

    public SkinnedMeshRenderer _skinnedRenderer;

    /// <summary>
    /// These optional callbacks are invoked from ReleaseMe, OnSpawn and OnHit respectively.
    /// </summary>
    public System.Action OnReleaseEvent;
    public System.Action OnSpawnEvent;
    public System.Action OnHitEvent;

    /// <summary>
    /// These one-shot latches hold for one life and are reset in ReleaseMe. Attack and the run roll
    /// each happen at most once, and eating starts only once.
    /// </summary>
    private bool AttackDone = false;
    private bool RageDone = false;
    private bool IsEating = false;

    /// <summary>
    /// Начальная инициализация
    /// </summary>
    void Awake()
    {
        // DropCoins takes its coin emitters from this cache.
        cache = ObjectManager.Instance.FindCashe("CoinSpawner");

        // Populate list of ragdoll parts:
        // Find the RigidBody components attached to the children of the enemy.
        // We assume that each child has a maximum of 1 RigidBody component.
        rigidBodies = GetComponentsInChildren<Rigidbody>();
        // This body is added after the array is filled, so this kinematic root body is never among
        // the parts that get unfrozen.
        gameObject.AddComponent<Rigidbody>().isKinematic = true;

        // Put all ragdoll RigidBody components to sleep, to start with.
        foreach (Rigidbody rigidBody in rigidBodies)
        {
            rigidBody.Sleep();
            rigidBody.drag = 1;
            rigidBody.angularDrag = 0;
        }

        // The main ragdoll body stays inactive until OnHit turns it on.
        mainRRigidBody.gameObject.SetActive(false);
    }

    /// <summary>
    /// Сработка на каждый фрейм
    /// </summary>
    void Update()
    {
        if (IsAlive)
        {
            if (!AttackDone || !RageDone)
            {
                // Distance divided by player speed gives the seconds until the player arrives, so
                // 15 units at speed 10 gives 1.5 s. A speed of zero makes the time infinite, and
                // no trigger fires.
                Vector3 dir = transform.position - PlayerMove.Instance.worldPositionOnSpline;
                var dist = dir.magnitude;
                var moveTime = dist / PlayerMove.Instance.speed;

                // Within 1.5 s the enemy runs on a 50% roll. RageDone is set either way, so the
                // roll happens only once.
                if (!RageDone && moveTime < 1.5f)
                {
                    if(WorldManager.Random.NextDouble() < 0.5)
                    Run();
                    RageDone = true;
                }

                if (!AttackDone)
                {
                    // fwd is dir projected through the forward plane and then the up plane, and
                    // right is dir projected through the right plane. Their lengths gate the
                    // triggers for each type below.
                    Vector3 fwd = PlayerMove.ProjectOntoPlane(dir, transform.forward);
                    fwd = PlayerMove.ProjectOntoPlane(fwd, transform.up);
                    Vector3 right = PlayerMove.ProjectOntoPlane(dir, transform.right);

                    // Seconds needed to cover the length of right at player speed. Only type 4
                    // uses this value.
                    float time = right.magnitude / PlayerMove.Instance.speed;

                    // Type 3 triggers from a wider band (fwd under 2, within 0.6 s). Types 1, 2
                    // and 5 need fwd under 1 and within 0.5, 0.7 and 3 seconds respectively.
                    if (fwd.magnitude < 2 && EnemyType == 3 && moveTime < 0.6f)
                        Attack();

                    if (fwd.magnitude < 1)
                    {
                        switch (EnemyType)
                        {
                            case 1:
                                if (moveTime < 0.5f)
                                    Attack();
                                break;

                            case 2:
                                if (moveTime < 0.7f)
                                    Attack();
                                break;

                            case 5:
                                if (moveTime < 3f)
                                    Attack();
                                break;
                        }
                    }

                    if (EnemyType == 4 && time < 0.7f)
                        Attack();
                }
            }
        }


        if (CharacterManager.Instance.IsDead && !IsEating)
        {
            // The target point is 1.5 units in front of the dead player.
            Vector3 dir = PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.forward * 1.5f - transform.position;
            var dist = dir.magnitude;
            // Speed comes from the animator's root motion in this frame. Without root motion, such
            // as in a ragdoll with the animator off, the time becomes infinite and nothing
            // happens.
            var moveTime = dist / (anim.deltaPosition.magnitude / Time.deltaTime);

            // Under 0.1 s away, the enemy starts the alignment coroutine and the eat animation
            // once. Between 0.1 and 4 s it turns toward the target by at most 5 degrees per frame.
            if (moveTime < 0.1f)
            {
                StartCoroutine("EatAligment");
                PlayEat();
                IsEating = true;
            }
            else
            if (moveTime < 4f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized, Vector3.up), 5f);
            }
        }

        if (IsHit && !isBreaking)
        {
            if (isAirHit)
            {
                if (Vector3.Angle(PlayerMove.Instance.transform.up, spineRig.velocity.normalized) > 90)
                {
                    foreach (Rigidbody rigidBody in rigidBodies)
                    {
                    }
                }
            }
            else
            {
                // A grounded ragdoll whose main body moves slower than half the player's speed (a
                // quarter of the squared speed) settles here. For example, at player speed 20 the
                // main body must drop below 10. All limbs except main and spine sleep and the
                // ragdoll collider is turned off.
                if (mainRRigidBody.velocity.sqrMagnitude < PlayerMove.Instance.rigidbody.velocity.sqrMagnitude / 4f)
                {
                    foreach (Rigidbody rigidBody in rigidBodies)
                    {
                        if (rigidBody != mainRRigidBody && rigidBody != spineRig)
                            rigidBody.Sleep();
                        RagdollCollider.enabled = false;
                    }
                    isBreaking = true;
                }
            }
        }
    }


    /// <summary>
    /// Moves the enemy along its forward axis until the target point is 1.5 to 2.5 units away, and
    /// turns it until it faces the point within 5 degrees. Each pass waits one frame.
    /// </summary>
    private IEnumerator EatAligment()
    {
        Vector3 dir = PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.forward * 1.5f - transform.position;
        bool aligment = true;
        bool rotated = true;
        while (aligment || rotated)
        {
            if (dir.magnitude < 1.5f)
            {
                // With t equal to deltaTime times 5, each frame moves 3 times deltaTime, so the
                // enemy slides about 3 units per second, here backward.
                transform.position = Vector3.Lerp(transform.position, transform.position - transform.forward * 0.6f, Time.deltaTime * 5);
            }
            else
            if (dir.magnitude > 2.5f)
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + transform.forward * 0.6f, Time.deltaTime * 5);
            }
            else
            {
                aligment = false;
            }

            dir = PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.forward * 1.5f - transform.position;
            // Turning is capped at 2.5 degrees per frame, half the rate used while approaching.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized, Vector3.up), 2.5f);

            if (Vector3.Angle(transform.forward, dir.normalized) < 5)
            {
                rotated = false;
            }

            yield return 0;
        }
        yield return 0;
    }

	
	private void PlayEat()
	{
		anim.SetBool("Eat",true);
	}
	

	public void PlayHit()
	{
		anim.SetBool("Hit",true);
		// The Hit bool stays raised for 0.25 s. Eat, by contrast, is cleared only in ReleaseMe.
		Invoke("EndHit", 0.25f);
	}
	
	
	private void EndHit()
	{
		anim.SetBool("Hit",false);
	}
	
    /// <summary>
    /// Сработка на каждый фрейм после Update
    /// </summary>
    void LateUpdate()
    {
        // Release needs both SpawnPointDisabled and the spine collider leaving the camera frustum,
        // so the reset happens off screen.
        if (Hide && !GeometryUtility.TestPlanesAABB(WorldManager.Instance.cameraPlanes, spineRig.collider.bounds))
        {
            // The animator and kinematic, sleeping bodies are restored, so a reused enemy starts
            // posed rather than as a loose ragdoll.
            anim.enabled = true;

            foreach (Rigidbody rigidBody in rigidBodies)
            {
                rigidBody.Sleep();
                rigidBody.drag = 1;
                rigidBody.angularDrag = 0;
                rigidBody.isKinematic = true;
            }

            collider.enabled = true;

            // An enemy that leaves without being hit reports AddPoint(false). A hit enemy already
            // reported AddPoint(true) in OnHit, so each life reports once.
            if (!IsHit)
                GameManager.Instance.AddPoint(false);
            else
            {
                IsHit = false;
            }

            CanEmit = true;
            Explode = false;
            RagdollCollider.enabled = false;
            isBreaking = false;

			ReleaseMe();
        }
    }

    /// <summary>
    /// Called when the enemy is taken from the pool. It switches on the approach logic in Update.
    /// </summary>
    public void OnSpawn()
    {
        if (OnSpawnEvent != null)
            OnSpawnEvent();

        IsAlive = true;
    }

    /// <summary>
    /// Выключение при выходе на границу, вызывается сверху юнитя
    /// </summary>
    public void SpawnPointDisabled()
    {
        Hide = true;
    }

    /// <summary>
    /// Возвращение юнитя в префаб
    /// </summary>
	public void ReleaseMe()
	{
        // The enemy goes back to the cache named by CacheName. The latches and the Eat and Run
        // bools are then reset so the next spawn starts fresh.
        mainRRigidBody.gameObject.SetActive(false);

        ObjectManager.Instance.FindCashe(CacheName).ReleaseElement(gameObject, false);
		
		Hide = false;
        if (OnReleaseEvent != null)
            OnReleaseEvent();

        AttackDone = false;
        RageDone = false;
        IsEating = false;
        anim.SetBool("Eat", false);
        anim.SetBool("Run", false);
	}



    private void Run()
    {
        anim.SetBool("Run", true);
    }


    /// <summary>
    /// Raises Attack and the bool for this type, and plays the growl only if it is not already
    /// playing. It also schedules ResetAnimation to run 0.5 s later.
    /// </summary>
    private void Attack()
    {
        anim.SetBool("Attack", true);
        AttackDone = true;

        if (!Audio.Instance.SkeletonGrowlAudio.isPlaying)
            Audio.Instance.SkeletonGrowlAudio.Play();

        if (EnemyType == 1)
        {
            anim.SetBool("Chop", true);
        }
        else
        if (EnemyType == 2)
        {
            anim.SetBool("DoubleChop", true);
        }
        else
        if (EnemyType == 3)
        {
            anim.SetBool("Spin", true);
            // The spin widens the capsule radius to 1 until ResetAnimation sets it back to 0.5.
            GetComponent<CapsuleCollider>().radius = 1;
        }
        else
        if (EnemyType == 4)
        {
            GetComponent<ArcherController>().Explode();
            // The archer becomes a ragdoll at once through OnHit with zero force and zero
            // velocity. It still counts as a hit for AddPoint.
            OnHit(0.0f, Vector3.zero, Vector3.zero, true);
        }
        else
        if (EnemyType == 5)
        {
            GetComponent<MageController>().Throw();
        }

        // The delay must exceed zero so the animator sees the raised bools before they drop.
        Invoke("ResetAnimation", 0.5f);
    }


    private void ResetAnimation()
    {
        anim.SetBool("Attack", false);

        if (EnemyType == 1)
        {
            anim.SetBool("Chop", false);
        }
        else
            if (EnemyType == 2)
            {
                anim.SetBool("DoubleChop", false);
            }
        else
                if (EnemyType == 3)
                {
                    anim.SetBool("Spin", false);
                    GetComponent<CapsuleCollider>().radius = 0.5f;
                }
    }

    /// <summary>
    /// Вызывается при ударе по врагу - переводит его в рагдолл
    /// </summary>
    /// <param name="force">Сила удара</param>
    /// <param name="velocity">Скорость удара</param>
    /// <param name="angularVelocity">Угловая скорость удара</param>
    public void OnHit(float force, Vector3 velocity, Vector3 angularVelocity, bool player = true)
    {
        // Only the first hit in each life has any effect.
        if (!IsHit)
        {
            Vector3 vel = Vector3.zero;
            mainRRigidBody.gameObject.SetActive(true);
            // CanEmit follows who struck, so limb blood and Explode are active only after player
            // hits.
            CanEmit = player;

            anim.enabled = false;
            GameManager.Instance.AddPoint(true);

            if (player)
            {
                //Определение проекции удара игрока на плоскость удара
                var proj = PlayerMove.ProjectOntoPlane(velocity, PlayerMove.Instance.transform.up);
                var proj_fwd = PlayerMove.ProjectOntoPlane(proj, PlayerMove.Instance.transform.forward);
                proj -= proj_fwd;
                // vel1 is proj's direction times 6 times force, plus proj, plus an upward kick of
                // 1 + (Next % 70)/10. For example, force 1 and a proj of length 2 give 8 along
                // proj plus the upward part. With zero velocity only the upward kick remains.
                Vector3 vel1 = proj.normalized * 6.0f * force + proj + transform.up * (1f + (WorldManager.Random.Next() % 70) / 10f);

                // SetVelocity first gives every part 45% of vel1. Main and spine are then raised
                // to 80%, and the head to 100–119%, so the head leads the fling.
                SetVelocity(vel1 * 0.45f);
                mainRRigidBody.velocity = vel1 * 0.8f;
                headRig.velocity = vel1 * (1f + (WorldManager.Random.Next() % 20) / 100f);
                spineRig.velocity = vel1 * 0.8f;
            }
            else
            {
                // A hit not caused by the player keeps the given velocity and adds a smaller
                // upward kick of 1 + (Next % 10)/10.
                vel = velocity + transform.up * (1f + (WorldManager.Random.Next() % 10) / 10f);


                SetVelocity(vel * 0.45f);
                mainRRigidBody.velocity = vel * 0.8f;
                headRig.velocity = vel * (1f + (WorldManager.Random.Next() % 20) / 100f);
                spineRig.velocity = vel * 0.8f;
            }

            isAirHit = false;

            RagdollCollider.enabled = true;

            IsHit = true;

            // The body is detached from its parent, so the ragdoll no longer follows the parent's
            // movement.
            transform.parent = null;

            IsAlive = false;

            if (OnHitEvent != null)
                OnHitEvent();

            if (UserData.IsBlood)
            {
                GameObject hitingObj = ParticleManager.Spawn("BloodSplash", transform.position + transform.up * 1.5f, Quaternion.identity);
                hitingObj.particleSystem.Play();
            }
            else
            {
                GameObject hitingObj = ParticleManager.Spawn("BloodSplash_Green", transform.position + transform.up * 1.5f, Quaternion.identity);
                hitingObj.particleSystem.Play();
            }
        }
    }
	
	/// <summary>
	/// Makes every part non-kinematic and adds the force to each part as an impulse.
	/// </summary>
	public void ApplyRagdollForce(Vector3 force, ForceMode mode)
	{
        foreach (Rigidbody rigidBody in rigidBodies)
		{
			rigidBody.isKinematic = false;
            rigidBody.AddForce(force, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Turns off this object's own collider and gives every part exactly this velocity with no
	/// spin. Zeroing before WakeUp clears motion left over from earlier use.
	/// </summary>
	public void SetVelocity(Vector3 velocity)
	{
        collider.enabled = false;
        foreach (Rigidbody rigidBody in rigidBodies)
        {
			rigidBody.isKinematic = false;
            rigidBody.angularVelocity = Vector3.zero;
            rigidBody.velocity = Vector3.zero;
			rigidBody.WakeUp();
			rigidBody.velocity = velocity;
        }
	}


    /// <summary>
    /// Выпадение монеток после смерти
    /// </summary>
    /// <param name="position">Позиция выпадения</param>
    /// <param name="maxCoins">Кол-во монеток</param>
    public void DropCoins(Vector3 position, int maxCoins)
	{
        // Takes a coin emitter from the cache and places it at height 0.4, using the current
        // node's rotation tipped 270 degrees about local X.
        GameObject obj = cache.GetElement();
        //Поворот именно так
        position.y = 0.4f;
        obj.transform.position = position;
        obj.transform.rotation = WorldManager.Instance.currentNode.TotalRotation;
        obj.transform.Rotate(270, 0, 0, Space.Self);

        CoinDropController controller = obj.GetComponent<CoinDropController>();
        // maxCoins sets both the particle cap and the emission rate per second before Drop runs.
        controller.CoinParticleSystem.maxParticles = maxCoins;
        controller.CoinParticleSystem.emissionRate = maxCoins;
        controller.Drop(maxCoins);
	}
}
