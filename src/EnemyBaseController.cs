/*
 * Gives an enemy hit points, shown as heart objects, and routes its physical reactions through the
 * required StairDismount component. Awake subscribes to the dismount's release, spawn and hit
 * events and sizes MaxHP from the heart count. OnRelease restores full health and hides the
 * hearts. SetDamage lowers health and, at zero, hands the body to the dismount, drops coins on
 * player kills and awards points and achievements. Subclasses extend the virtual hooks and call
 * the base versions.
 */
using UnityEngine;

[RequireComponent(typeof(StairDismount))]
public class EnemyBaseController : MonoBehaviour {

    public int MaxHP = 1;

    public int HitPoints {
        get {
            return _hitPoints;
        }
    }
    private int _hitPoints = 1;

    public GameObject[] HeratsObjects;

    private GameObject HeartsPanel;

    protected StairDismount dismount;
	
    protected virtual void Awake() {
        dismount = GetComponent<StairDismount>();
        dismount.OnReleaseEvent += OnRelease;
        dismount.OnSpawnEvent += OnSpawn;
        dismount.OnHitEvent += OnHit;

        // The inspector value of MaxHP is overwritten: three hearts give MaxHP 3, and an empty
        // array gives 1.
        MaxHP = HeratsObjects.Length > 0 ? HeratsObjects.Length : 1;
        _hitPoints = MaxHP;

        if (HeratsObjects.Length > 0) {
            // The panel is taken as the grandparent of the first heart, so all hearts are expected
            // under that same panel.
            HeartsPanel = HeratsObjects[0].transform.parent.parent.gameObject;
            HeartsPanel.SetActive(false);
        }
    }

    protected virtual void Update() {
	
	}

    public virtual void OnRelease() {
        _hitPoints = MaxHP;

        if (HeratsObjects.Length > 0) {
            HeartsPanel.SetActive(false);
            // Here MaxHP equals the heart count, so every heart is shown again.
            for (int i=0; i<MaxHP; i++) {
                HeratsObjects[i].SetActive(true);
            }
        }
    }

    public virtual void OnSpawn() {
    }

    public virtual void OnHit() {
    }    

    void OnCollisionEnter(Collision other) {
        if (_hitPoints > 0 && other.transform.root.gameObject.tag == "Enemy") {
            // Only fast enemy-on-enemy impacts deal damage: with player speed 10, relative speed
            // must exceed 25. The damage equals the other enemy's MaxHP and counts as a non-player
            // kill, so no coins drop.
            if (other.relativeVelocity.magnitude > (PlayerMove.Instance.speed * 2.5f)) {
                if (other.transform.root.gameObject.tag == "Enemy") {
                    SetDamage(other.transform.root.gameObject.GetComponent<EnemyBaseController>().MaxHP, 4, other.relativeVelocity, other.rigidbody.angularVelocity, false);
                }
            } else {
                Audio.Instance.SkeletonHit.Play();
                dismount.PlayHit();
            }
        }
    }

    public void SetDamage(int damage, float force, Vector3 velocity, Vector3 angularVelocity, bool player = true) {
        // Health is clamped at zero, so overkill damage behaves the same as exact damage.
        _hitPoints = Mathf.Max(_hitPoints - damage, 0);

        if (_hitPoints == 0) {
            dismount.OnHit(force, velocity, angularVelocity, player);
            if (player) {
                // Coin count example: with MaxHP 8 this is 2 plus Next() % 4, then one more with
                // 50% chance. With MaxHP 1 the modulus is 1, giving 2 or 3.
                int count = 2 + WorldManager.Random.Next() % Mathf.Max(MaxHP / 2, 1);
                if (WorldManager.Random.NextDouble() < 0.5) {
                    count++;
                }

                dismount.DropCoins(transform.position, count);
            }
            // Bonus grows with toughness: an enemy with 8 hearts gives 40.
            NGuiHud.Instance.AddBonusPoints(MaxHP * 5);

            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.BonusLevel, true,1);

            // Only enemies with exactly eight hearts report the second achievement type.
            if (MaxHP == 8) {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.FacebookPost, true, 1);
            }

            if (!player) {
                Audio.Instance.SkeletonPowerHit.Play();
            }            
        } else {
            // A non-lethal hit only plays a sound and the hit animation.
            Audio.Instance.SkeletonDeathAudio.Play();
            dismount.PlayHit();
        }

        UpdateHearts();
    }

    private void UpdateHearts() {
        if (HeratsObjects.Length > 0) {
            if (_hitPoints > 0) {
                HeartsPanel.SetActive(true);
                // Hides the first MaxHP - HitPoints hearts: with 3 hearts and 1 HP left, indices 0
                // and 1 go off. Hearts are re-enabled only in OnRelease.
                for (int i = 0; i < MaxHP - _hitPoints; i++) {
                    HeratsObjects[i].SetActive(false);
                }
            } else {
                HeartsPanel.SetActive(false);
            }
        }
    }
}
