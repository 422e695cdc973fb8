/*
 * Kill plays the boss death sound, then asks GameManager to end the boss battle.
 */
using UnityEngine;

public class BossController : MonoBehaviour {

    public void Kill() {
        Audio.Instance.BossDeathAudio.Play();
        GameManager.Instance.EndBossBattle();
    }
}
