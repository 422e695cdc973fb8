// Builds the run: GameManager, Audio, cameras, world and track, player, input, effects, tutorial.
// Prefabs (segments, coins, characters, Audio) are kept under the inactive "Prefabs" object, as assets.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public static class RunScene
	{
		// Distance between two lane splines.
		public const float Lane = 1.3f;
		// The prefabs that other parts' inspector fields point at.
		public static GameObject AudioPrefab;
		public static GameObject[] Characters;
		public static GameObject CoinPrefab;
		// WorldManager.Segments' prefabs by index: 0-3 standard, 4 shooting, 5 UFO, 6 balance, 7 platform, 8 boss;
		// then the bonus piece. The standard world lists 0 twice: while the tutorial runs, the world draws from
		// the first two of its list (0 and 3, without obstacles).
		public static GameObject[] Segments;
		// The pooled pickups for ObjectManager's caches of those names: Life, PShield, PGrenade, PRockets.
		public static GameObject[] PooledPickups;

		public static Transform Prefabs;

		public static void Build(bool night)
		{
			Prefabs = Obj("Prefabs").transform;
			Prefabs.gameObject.SetActive(false);
			AudioPrefab = Fill(Add<Audio>(Obj("Audio", Prefabs))).gameObject;
			CoinPrefab = Coin(Prefabs, Vector3.zero);
			CoinPrefab.name = "Item";

			GameObject manager = Obj("GameManager");
			// The tutorial is on for the first run: while no progress is saved yet.
			GameManager game = Fill(Add<GameManager>(manager));
			game.Tutorial = PlayerPrefs.GetInt("firstTime", 1) == 1;
			// The top speed, as the inspector sets it: above 20, so the spawn code's last band is reached.
			game.MaxSpeed = 22;
			Add<TimeController>(manager);
			Add<ScoreScript>(Obj("Score")).OnlyMissions = true;
			Add<CurvatureManager>(Obj("CurvatureManager"));
			Add<InputManager>(Obj("InputManager"));
			Add<TutorialController>(Obj("TutorialController"));
			foreach (string camera in new[] { "MenuCamera", "HudCamera" })
			{
				GameObject go = Obj(camera);
				go.tag = camera;
				Add<Camera>(go);
			}

			BuildWorld();
			BuildPlayer();
		}

		// ---- world and track ----

		static void BuildWorld()
		{
			PrefabPrototype[] segments = {
				Segment("Straight", 6, t => { Row(t, 1, -8f); Row(t, 0, 4f); }),
				Segment("ObstacleLeft", 6, t => { Row(t, 1, -8f); Piece(t, "Obstacle", 0, 2f); }),
				Segment("ObstacleRight", 6, t => { Row(t, 1, -8f); Piece(t, "Obstacle", 2, 2f); }),
				Segment("SideCoins", 6, t => { Row(t, 0, -8f); Row(t, 2, 0f); }),
				Segment("Shooting", 6, t => Row(t, 1, -8f)),
				Segment("Ufo", 6, t => Row(t, 1, -8f)),
				Segment("Balance", 6, t => Row(t, 1, -8f)),
				Segment("Platform", 6, t => Row(t, 1, -8f)),
				Segment("Boss", 6, t => Row(t, 1, -8f)),
			};
			PrefabPrototype bonus = Segment("Bonus", 4, t => Row(t, 1, -8f), 9.8f, PrefabPrototype.ESegmentType.Bonus);
			Segments = Array.ConvertAll(segments, s => s.Prefab);
			Array.Resize(ref Segments, segments.Length + 1);
			Segments[segments.Length] = bonus.Prefab;

			PrefabPrototype menuNode = Segment("Menu", 6, t => Row(t, 1, 4f), 5f, PrefabPrototype.ESegmentType.Menu);
			GameObject menuSegment = Object.Instantiate(menuNode.Prefab);
			menuSegment.name = "MenuSegment";

			WorldManager wm = Add<WorldManager>(Obj("WorldManager"));
			wm.Segments = segments;
			wm.BonusSegment = bonus;
			wm.MenuNode = menuNode;
			wm.MenuSegment = menuSegment;
			wm.StartSegmentIndex = 0;
			wm.WorldsList = new[] {
				World(WorldManager.EWorldType.Standard, 0.5f, 0, 3, 1, 2, 0),
				World(WorldManager.EWorldType.ShootingField, 0.1f, 4),
				World(WorldManager.EWorldType.UfoField, 0.1f, 5),
				World(WorldManager.EWorldType.Balance, 0.1f, 6),
				World(WorldManager.EWorldType.Platform, 0.1f, 7),
				World(WorldManager.EWorldType.BossBattle, 0.1f, 8),
			};
			wm.WorldsList[5].Endless = true;
			PowerUps p = wm.PowerUpManager = new PowerUps();
			p.PrefabPowerUpLife = PowerUp("PowerUpLife", CollectableManager.PowerUpType.Life);
			p.PrefabPowerUpBonus = PowerUp("PowerUpBonus", CollectableManager.PowerUpType.BonusLevel);
			p.PrefabDoublePoints = PowerUp("PowerUpDoublePoints", CollectableManager.PowerUpType.DoublePoints);
			// The "collect all" pickup is the coin magnet.
			p.PrefabCollectAll = PowerUp("PowerUpCollectAll", CollectableManager.PowerUpType.Magnet);
			p.PrefabChallange = PowerUp("Challenge", CollectableManager.PowerUpType.None, Collectable.ECollectableType.DailyChallenge);
			p.PrefabMysteryBox = PowerUp("MysteryBox", CollectableManager.PowerUpType.None, Collectable.ECollectableType.MysteryBox);
			p.PrefabTower = Obj("Tower", Prefabs);
			PooledPickups = new[] { Pooled("Life", CachedCollectable.ECollectableCache.Life), Pooled("PShield", CachedCollectable.ECollectableCache.Shield),
				Pooled("PGrenade", CachedCollectable.ECollectableCache.Grenade), Pooled("PRockets", CachedCollectable.ECollectableCache.Rockets) };
		}

		static GameObject Pooled(string name, CachedCollectable.ECollectableCache kind)
		{
			GameObject p = Pickup(name, Prefabs, Vector3.zero, CollectableManager.PowerUpType.None, Collectable.ECollectableType.Pooled);
			CachedCollectable cached = Add<CachedCollectable>(p);
			cached.CacheType = kind;
			Fill(cached);
			return p;
		}

		// A straight piece, height units of unit (WorldManager's SegmentHeight, or BonusSegmentHeight) long,
		// 3 units of 5 wide, entered from the south and left to the north in its middle field, with three lane
		// splines for ImportSpline, its ground (MKOL collider), coin rows and pieces, and the collectable manager.
		static PrefabPrototype Segment(string name, float height, Action<Transform> content, float unit = 5f, PrefabPrototype.ESegmentType type = PrefabPrototype.ESegmentType.Forward)
		{
			GameObject root = Obj(name, Prefabs);
			float length = height * unit;
			BoxCollider ground = Add<BoxCollider>(Obj("MKOL_Ground", root.transform, new Vector3(0, -0.5f, 0)));
			ground.size = new Vector3(15f, 1f, length);
			GameObject spline = Obj("Spline", root.transform);
			var verts = new Vector3[3 * 11];
			for (int i = 0; i < verts.Length; i++)
				verts[i] = new Vector3((i / 11 - 1) * Lane, 0f, length * ((i % 11) / 10f - 0.5f));
			Add<MeshFilter>(spline).sharedMesh = new Mesh { name = name + "Spline", vertices = verts };
			Add<ImportSpline>(spline);
			content(root.transform);
			GameObject collectable = Obj("Collectable", root.transform);
			Add<CollectableGenerator>(collectable).CoinPrefab = CoinPrefab;
			Add<CollectableManager>(collectable);
			return new PrefabPrototype {
				name = name, Type = type, Width = 3, Height = height, Prefab = root,
				Entrance = new ConnectionPoint { Direction = WorldDirection.South, Field = 1 },
				Exits = new[] { new ConnectionPoint { Direction = WorldDirection.North, Field = 1 } },
			};
		}

		static SegmentWorld World(WorldManager.EWorldType type, float probability, params int[] segments)
		{
			return new SegmentWorld { Name = type.ToString(), WorldType = type, MinimumSegmentsInRow = 3, WorldProbability = probability, StartSegment = -1, EndSegment = -1, SegmentList = segments };
		}

		static Vector3 LanePoint(int lane, float y, float z) { return new Vector3((lane - 1) * Lane, y, z); }

		// Five coins in a lane, starting at z on the piece.
		static void Row(Transform segment, int lane, float z)
		{
			GameObject row = Obj("Coins", segment, LanePoint(lane, 0.8f, z));
			Add<CollectableGroup>(row);
			for (int i = 0; i < 5; i++)
				Coin(row.transform, new Vector3(0, 0, i * 2f));
		}

		// A coin with its idle clip; the magnet pulls objects of the coin clones' name.
		static GameObject Coin(Transform parent, Vector3 position)
		{
			GameObject c = Pickup("Item(Clone)", parent, position, CollectableManager.PowerUpType.None, Collectable.ECollectableType.Coin);
			Animation a = Add<Animation>(c);
			a.clip = new AnimationClip { name = "Idle", length = 1f, wrapMode = WrapMode.Loop };
			a.AddClip(a.clip, a.clip.name);
			return c;
		}

		static GameObject Pickup(string name, Transform parent, Vector3 position, CollectableManager.PowerUpType powerUp, Collectable.ECollectableType type)
		{
			GameObject p = Obj(name, parent, position);
			Add<BoxCollider>(p).isTrigger = true;
			Collectable c = Add<Collectable>(p);
			c.type = type;
			c.powerUp = powerUp;
			return p;
		}

		// A power-up pickup waiting, inactive, for a coin row to place it.
		static GameObject PowerUp(string name, CollectableManager.PowerUpType powerUp, Collectable.ECollectableType type = Collectable.ECollectableType.PowerUp)
		{
			GameObject p = Pickup(name, null, Vector3.zero, powerUp, type);
			p.SetActive(false);
			return p;
		}

		// A trigger piece of the track told apart by its tag (Obstacle, ManHole, DangerZone...).
		public static GameObject Piece(Transform segment, string tag, int lane, float z)
		{
			GameObject piece = Obj(tag, segment, LanePoint(lane, 0.75f, z));
			piece.tag = tag;
			BoxCollider box = Add<BoxCollider>(piece);
			box.isTrigger = true;
			box.size = new Vector3(1f, 1.5f, 2f);
			return piece;
		}

		// ---- player ----

		static void BuildPlayer()
		{
			GameObject player = Obj("Player");
			player.layer = 2;
			Rigidbody body = Add<Rigidbody>(player);
			body.isKinematic = true;
			body.useGravity = false;
			CapsuleCollider capsule = Add<CapsuleCollider>(player);
			capsule.radius = 0.3f;
			Add<SplineMove>(player);
			Add<SplinePositioning>(player).position = 10f;
			Add<CharacterCollision>(player);
			Add<MecanimController>(player);

			GameObject triggers = Obj("Triggers", player.transform);
			Part(triggers, "Front", new Vector3(0, 0.85f, 0.3f), new Vector3(0.5f, 1.2f, 0.2f));
			Part(triggers, "Left", new Vector3(-0.35f, 0.85f, 0), new Vector3(0.2f, 1.2f, 0.4f));
			Part(triggers, "Right", new Vector3(0.35f, 0.85f, 0), new Vector3(0.2f, 1.2f, 0.4f));

			GameObject position = Obj("CharacterPosition", player.transform);
			Obj("FrontSurfaceRay", position.transform, new Vector3(0, 0.5f, 0.5f));
			GameObject model = Obj("Model", position.transform);
			var controller = new RuntimeAnimatorController { name = "Character" };
			// The side attacks and the roll hit what they meet between their clips' attack phase events.
			AnimationEvent[] phases = { Event("OnAttackPhase", 0.05f, 2), Event("OnAttackPhase", 0.75f, 0) };
			controller.states.AddRange(new[] {
				State("Run", "Run", "Run", 0f), State("Jump", "Jump", "Jump", 0.7f), State("Roll", "Roll", "Roll", 0.8f, phases),
				State("Hit", "Hit", "Hit", 0.4f), State("Death", "Death", "Death", 0f), State("Fly", "Fly", "Fly", 0f),
				State("AttackLeft", "Attack", "Left", 0.8f, phases), State("AttackRight", "Attack", "Right", 0.8f, phases),
				State("JetPack", "JetPack", "JetPack", 0f), State("Throw", "Throw", "Throw", 0.5f, Event("OnThrow", 0.25f)),
			});
			Characters = new[] { Character("Male", Prefabs, controller), Character("Female", Prefabs, controller) };
			GameObject male = Character("Male", model.transform, controller);

			GameObject shadow = Obj("Shadow", player.transform);
			Add<Rigidbody>(shadow).isKinematic = true;
			PlaneShadow planeShadow = Add<PlaneShadow>(shadow);
			planeShadow.Shadow = Add<MeshRenderer>(Obj("ShadowPlane", shadow.transform));

			PlayerMove move = Add<PlayerMove>(player);
			move.CharacterPosition = position.transform;
			move.Shadow = planeShadow;
			move.Triggers = triggers;
			// What a jump sets, as the inspector holds it: a fall before any jump comes down.
			move.gravityDamping = -move.jumpForce / move.jumpTime;
			Fill(move);

			GameObject attack = Obj("Attack", player.transform);
			attack.layer = 2;
			Add<SphereCollider>(attack).isTrigger = true;
			GameObject detector = Obj("TargetDetector", player.transform);
			TargetDetector targets = Add<TargetDetector>(detector);
			targets.LeftSensor = Sensor(detector, "LeftSensor", -3f);
			targets.MiddleSensor = Sensor(detector, "MiddleSensor", 0f);
			targets.RightSensor = Sensor(detector, "RightSensor", 3f);
			Fill(targets);
			PlayerAttack weapon = Add<PlayerAttack>(attack);
			weapon.DestructableDetector = targets;
			Fill(weapon);
			weapon.Shield.SetActive(false);

			GameObject magnet = Obj("Magnet", player.transform, new Vector3(0, 1f, 0));
			magnet.layer = 2;
			Add<SphereCollider>(magnet).isTrigger = true;
			Add<Magnet>(magnet);
			magnet.SetActive(false);

			CharacterManager character = Add<CharacterManager>(player);
			character.Model = model;
			character.chosenCharacter = male;
			character.Ufo = Obj("Ufo", position.transform);
			character.Ufo.SetActive(false);
			character.Magnet = magnet;
			character.AttackSystem = weapon;
			character.CollectEffectPrefab = Add<ParticleSystem>(Obj("CollectEffect", player.transform)).gameObject;
			character.MaleVikingWeaponsRight = male.transform.Find("Bip WeaponHandler/weapons");
			character.ShootParticlesParent = male.transform.Find("ShootParticles").gameObject;
			character.Cameras = new CameraTargets {
				StandardCamera = Target(shadow, "StandardCamera", new Vector3(0, 2.5f, -4.5f), 15f),
				SideCamera = Target(shadow, "SideCamera", new Vector3(5f, 2f, 0), 15f, -90f),
				ShoulderCamera = Target(shadow, "ShoulderCamera", new Vector3(0.8f, 1.8f, -2.5f), 10f),
				UfoCamera = Target(shadow, "UfoCamera", new Vector3(0, 5f, -6f), 30f),
				LowerCamera = Target(shadow, "LowerCamera", new Vector3(0, 1.2f, -4f), 5f),
				MenuMaleCamera = Target(shadow, "MenuMaleCamera", new Vector3(0, 1.5f, 4f), 10f, 180f),
				MenuFemaleCamera = Target(shadow, "MenuFemaleCamera", new Vector3(0, 1.5f, 4f), 10f, 180f),
				MenuHeroCamera = Target(shadow, "MenuHeroCamera", new Vector3(0, 1.2f, 5f), 5f, 180f),
				HeightStandardCamera = Target(shadow, "HeightStandardCamera", new Vector3(0, 4f, -5f), 25f),
			};
			Fill(character);
			CharacterSkills skills = Add<CharacterSkills>(player);
			skills.PlayerMagnet = magnet;
			Fill(skills);
			Add<CharacterController>(player);

			GameObject camera = Obj("Main Camera");
			camera.tag = "MainCamera";
			Add<Camera>(camera).fieldOfView = 70f;
			SmoothFollow follow = Add<SmoothFollow>(camera);
			typeof(SmoothFollow).GetField("target", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(follow, character.Cameras.MenuMaleCamera);
			Fill(follow);
		}

		static void Part(GameObject triggers, string name, Vector3 position, Vector3 size)
		{
			GameObject part = Obj(name, triggers.transform, position);
			part.layer = 2;
			BoxCollider box = Add<BoxCollider>(part);
			box.isTrigger = true;
			box.size = size;
			Add<PartCollision>(part);
		}

		static ShootingSensor Sensor(GameObject detector, string name, float x)
		{
			GameObject sensor = Obj(name, detector.transform, new Vector3(x, 1f, 10f));
			sensor.layer = 2;
			BoxCollider box = Add<BoxCollider>(sensor);
			box.isTrigger = true;
			box.size = new Vector3(2f, 2f, 20f);
			return Add<ShootingSensor>(sensor);
		}

		// A state playing a placeholder clip of that length (0: looping) with its events.
		static RuntimeAnimatorController.State State(string name, string tag, string parameter, float length, params AnimationEvent[] events)
		{
			var clip = new AnimationClip { name = name, length = length };
			clip.events = events;
			return new RuntimeAnimatorController.State { name = name, tag = tag, parameter = parameter, clip = clip };
		}

		static AnimationEvent Event(string function, float time, int value = 0)
		{
			return new AnimationEvent { functionName = function, time = time, intParameter = value };
		}

		// A character model: its animator and bones, a weapon holder and a shot effect for each of the 12 weapons.
		static GameObject Character(string name, Transform parent, RuntimeAnimatorController controller)
		{
			GameObject c = Obj(name, parent);
			Add<Animator>(c).runtimeAnimatorController = controller;
			Add<AnimatorEvents>(c);
			Add<SkinnedMeshRenderer>(Obj("Mesh", c.transform));
			foreach (string bone in new[] { "Bip Spine2", "Bip LLegAnkle", "Bip RLegAnkle", "Bip Grenade" })
				Obj(bone, c.transform);
			GameObject weapons = Obj("weapons", Obj("Bip WeaponHandler", c.transform).transform);
			GameObject left = Obj("weapons", Obj("Bip LeftWeaponHandler", c.transform).transform);
			GameObject shots = Obj("ShootParticles", c.transform);
			for (int i = 0; i < 12; i++)
			{
				Obj("Weapon" + i, weapons.transform);
				Obj("Weapon" + i, left.transform);
				Add<ParticleSystem>(Obj("Shot" + i, shots.transform));
			}
			return c;
		}

		static Transform Target(GameObject shadow, string name, Vector3 position, float pitch, float yaw = 0f)
		{
			Transform t = Obj(name, shadow.transform, position).transform;
			t.localRotation = Quaternion.Euler(pitch, yaw, 0f);
			return t;
		}

		// ---- shared helpers ----

		public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = position;
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		static readonly Type[] placeholderTypes = { typeof(ParticleSystem), typeof(AudioSource), typeof(Animator), typeof(UIWidget), typeof(UISpriteAnimation) };

		// What the scene's serialized data gives the fields the builder left unset: an instance of each
		// serializable class, empty arrays and strings, and blank placeholder objects (named after the field,
		// under the component's object) where only art is missing: objects, transforms, particle systems,
		// audio sources, animators and NGUI widgets.
		public static T Fill<T>(T c) where T : MonoBehaviour
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly) continue;
					object value = f.GetValue(c);
					if (value != null && !(value is Object o && o == null)) continue;
					Type type = f.FieldType;
					if (type == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
					else if (type == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.transform).transform);
					else if (Array.Exists(placeholderTypes, p => p.IsAssignableFrom(type)) && !type.IsAbstract) f.SetValue(c, Obj(f.Name, c.transform).AddComponent(type));
					else if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
					else if (type == typeof(string)) f.SetValue(c, "");
					else if (type.IsClass && Attribute.IsDefined(type, typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType) f.SetValue(c, Activator.CreateInstance(type));
				}
			return c;
		}
	}
}
