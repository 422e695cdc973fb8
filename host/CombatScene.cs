// Builds the run's fights: the enemies with their spawn points and caches (ObjectManager), the coin drops,
// grenades, rockets and mage balls, the effect caches (ParticleManager), the weapon sounds, the boss, the
// UFO and the shooting field's mines. Prefabs are kept under the inactive "CombatPrefabs" object, as assets.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using static Host.RunScene;

namespace Host
{
	public static class CombatScene
	{
		// The layers the code's rays and the project's collision matrix tell apart: enemies (PlayerAttack's
		// ray), touchable objects (TouchManager's ray), and the shooting field's sensors, which meet only mines.
		public const int EnemyLayer = 25, TouchLayer = 14, SensorLayer = 12, MineLayer = 13;

		static Transform prefabs;

		public static void Build()
		{
			prefabs = Obj("CombatPrefabs").transform;
			prefabs.gameObject.SetActive(false);

			Add<ObjectManager>(Obj("ObjectManager")).Caches = new[] {
				Cache(Enemy("Zombie_Yaku", 1, 1, typeof(EnemyBaseController)), 2),
				Cache(Enemy("Zombie_Girl", 5, 1, typeof(MageController)), 2),
				Cache(Enemy("Zombie_Survivor", 4, 1, typeof(ArcherController)), 2),
				Cache(Enemy("Zombie_War", 3, 2, typeof(EnemyBaseController)), 2),
				Cache(Enemy("Zombie_Cop", 2, 2, typeof(EnemyBaseController)), 2),
				Cache(Enemy("Zombie_Hulk", 1, 8, typeof(EnemyBaseController)), 1),
				Cache(Enemy("Zombie_Skeleton", 3, 4, typeof(EnemyBaseController)), 1),
				Cache(Enemy("Swordsman", 1, 1, typeof(EnemyBaseController)), 2),
				Cache(CoinDrop(), 3, true),
				Cache(Projectile("Grenade", 0.2f, Add<ThrowingGrenadeController>), 2),
				Cache(Rocket(), 3),
				Cache(Projectile("MageBall", 0.25f, Add<MageBallController>, "Bullet"), 2),
			}.Concat(Array.ConvertAll(PooledPickups, p => Cache(p, 2))).ToArray();
			Add<ParticleManager>(Obj("ParticleManager")).ParticleCaches = Array.ConvertAll(
				new[] { "SmallBloodHit", "SmallBloodHit_Green", "BloodSplash", "BloodSplash_Green", "RocketExplosion" },
				name => Cache(Effect(name), 2, true));

			// One spawn point on each standard piece, facing the player, in the middle lane or beside the obstacle.
			for (int i = 0; i < 4; i++)
			{
				GameObject spawn = Obj("SpawnPoint", Segments[i].transform, new Vector3((i == 1 ? 1 : i == 2 ? -1 : 0) * Lane, 0, 8f));
				spawn.transform.localRotation = Quaternion.Euler(0, 180f, 0);
				Add<SpawnPoint>(spawn);
			}

			Audio audio = AudioPrefab.GetComponent<Audio>();
			audio.WeaponsSfx = new AudioSource[12];
			for (int i = 0; i < 12; i++)
				audio.WeaponsSfx[i] = Add<AudioSource>(Obj("Weapon" + i, audio.transform));

			// The grenade leaves the hand, clear of the player's body.
			CharacterManager character = Object.FindObjectOfType<CharacterManager>();
			foreach (GameObject model in Characters)
				model.transform.Find("Bip Grenade").localPosition = new Vector3(0.3f, 1.6f, 0.6f);
			character.chosenCharacter.transform.Find("Bip Grenade").localPosition = new Vector3(0.3f, 1.6f, 0.6f);
			character.AttackSystem.GrenadeOrigin = character.chosenCharacter.transform.Find("Bip Grenade");

			GameObject boss = Obj("Boss");
			boss.tag = "Boss";
			Box(boss, new Vector3(3f, 4f, 2f), true).center = new Vector3(0, 2f, 0);
			Add<BossController>(boss);
			boss.SetActive(false);
			Object.FindObjectOfType<GameManager>().BossCharacter = boss;

			character.UfoEvent = Ufo(character.transform);
			// The UFO stays for a few waves of targets.
			Array.Find(Object.FindObjectOfType<WorldManager>().WorldsList, w => w.WorldType == WorldManager.EWorldType.UfoField).MinimumSegmentsInRow = 6;
			ShootingField(character.AttackSystem.DestructableDetector);
		}

		static ObjectCache Cache(GameObject prefab, int size, bool alwaysActive = false)
		{
			return new ObjectCache { NameId = prefab.name, Prefab = prefab, InitialSize = size, AlwaysActive = alwaysActive };
		}

		static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
		{
			BoxCollider box = Add<BoxCollider>(go);
			box.size = size;
			box.isTrigger = trigger;
			return box;
		}

		// An enemy of a StairDismount type (1 chop, 2 double chop, 3 spin, 4 archer, 5 mage) with its hit points
		// as hearts over its head, its animator, and the ragdoll (hips, spine, head) that a kill lets go.
		static GameObject Enemy(string name, int type, int hearts, Type controller)
		{
			GameObject e = Obj(name, prefabs);
			e.tag = "Enemy";
			e.layer = EnemyLayer;
			CapsuleCollider body = Add<CapsuleCollider>(e);
			body.center = new Vector3(0, 1f, 0);
			body.height = 2.2f;
			StairDismount dismount = Add<StairDismount>(e);
			dismount.EnemyType = type;
			dismount.CacheName = name;
			dismount.anim = Add<Animator>(e);
			dismount.mainRRigidBody = Limb("Hips", e.transform, 1f);
			dismount.spineRig = Limb("Spine", dismount.mainRRigidBody.transform, 0.4f);
			dismount.headRig = Limb("Head", dismount.spineRig.transform, 0.5f);
			dismount.RagdollCollider = dismount.mainRRigidBody.collider;
			dismount.RagdollCollider.enabled = false;
			EnemyBaseController enemy = (EnemyBaseController)e.AddComponent(controller);
			enemy.HeratsObjects = new GameObject[hearts > 1 ? hearts : 0];
			Transform row = Obj("Hearts", Obj("HeartsPanel", e.transform, new Vector3(0, 2.5f, 0)).transform).transform;
			for (int i = 0; i < enemy.HeratsObjects.Length; i++)
				enemy.HeratsObjects[i] = Obj("Heart" + i, row);
			if (enemy is MageController mage)
				mage.BallThrowPoint = Obj("BallThrowPoint", e.transform, new Vector3(0, 2f, 0.5f)).transform;
			return e;
		}

		static Rigidbody Limb(string name, Transform parent, float y)
		{
			GameObject limb = Obj(name, parent, new Vector3(0, y, 0));
			Box(limb, new Vector3(0.4f, 0.4f, 0.4f));
			return Add<Rigidbody>(limb);
		}

		// The coin burst a kill drops: its particles are the coins.
		static GameObject CoinDrop()
		{
			GameObject drop = Obj("CoinSpawner", prefabs);
			ParticleSystem coins = Add<ParticleSystem>(drop);
			coins.loop = false;
			coins.startSpeed = 4f;
			coins.startLifetime = 2f;
			Add<CoinDropController>(drop).CoinParticleSystem = coins;
			return drop;
		}

		static GameObject Projectile<T>(string name, float radius, Func<GameObject, T> script, string tag = "Untagged") where T : MonoBehaviour
		{
			GameObject p = Obj(name, prefabs);
			p.tag = tag;
			Add<Rigidbody>(p);
			Add<SphereCollider>(p).radius = radius;
			Fill(script(p));
			return p;
		}

		static GameObject Rocket()
		{
			GameObject rocket = Projectile("Rocket", 0.4f, Add<RocketBehaviour>);
			RocketBehaviour script = rocket.GetComponent<RocketBehaviour>();
			script.fireEmitter = Add<ParticleEmitter>(Obj("Fire", rocket.transform));
			script.smokeEmitter = Add<ParticleEmitter>(Obj("Smoke", rocket.transform));
			return rocket;
		}

		static GameObject Effect(string name)
		{
			ParticleSystem effect = Add<ParticleSystem>(Obj(name, prefabs));
			effect.loop = false;
			effect.duration = 1f;
			return effect.gameObject;
		}

		// The UFO hovering ahead (its field turned to face the player) and the target it sends at the player:
		// a touchable saucer with its start and idle clips.
		static UfoController Ufo(Transform player)
		{
			Transform field = Obj("UfoField", player).transform;
			field.localRotation = Quaternion.Euler(0, 180f, 0);
			GameObject ufo = Obj("UfoMothership", field, new Vector3(0, 3f, -15f));
			GameObject target = Obj("UfoTarget", field);
			target.layer = TouchLayer;
			target.tag = "Touchable";
			Box(target, new Vector3(1.2f, 1.2f, 1.2f));
			UfoTargetController saucer = Add<UfoTargetController>(target);
			saucer._Animation = Add<Animation>(target);
			saucer._Animation.AddClip(new AnimationClip { name = "start", length = 1f }, "start");
			saucer._Animation.AddClip(new AnimationClip { name = "idle_shoot", length = 1f, wrapMode = WrapMode.Loop }, "idle_shoot");
			saucer.DieEffect = Add<ParticleSystem>(Obj("DieEffect", target.transform));
			saucer.Mesh = Obj("Mesh", target.transform);
			target.SetActive(false);
			UfoController controller = Add<UfoController>(ufo);
			controller.UfoTargetPrefab = target;
			ufo.SetActive(false);
			return controller;
		}

		// The target detector's sensors look down the three lanes and meet only the mines, which lie on the
		// shooting pieces, one in each lane.
		static void ShootingField(TargetDetector detector)
		{
			ShootingSensor[] sensors = { detector.LeftSensor, detector.MiddleSensor, detector.RightSensor };
			for (int i = 0; i < 3; i++)
			{
				sensors[i].gameObject.layer = SensorLayer;
				sensors[i].transform.localPosition = new Vector3((i - 1) * Lane, 1f, 10f);
				sensors[i].GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 20f);
				GameObject mine = Obj("Mine", Segments[4].transform, new Vector3((i - 1) * Lane, 0, -10f + 8f * i));
				GameObject robot = Obj("RoboMine", mine.transform, new Vector3(0, 0.5f, 0));
				robot.layer = MineLayer;
				Box(robot, new Vector3(0.8f, 1f, 0.8f), true);
				Add<RoboMineController>(robot);
			}
			for (int layer = 0; layer < 32; layer++)
				Physics.IgnoreLayerCollision(SensorLayer, layer, layer != MineLayer);
		}
	}
}
