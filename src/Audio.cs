/*
 * Central sound manager that survives scene loads and is reached through Instance, which looks up
 * the object named Audio. Awake gathers every effect source, weapons included, into one list that
 * muting and stopping walk, so those calls need Awake to have run. Shot sounds keep playing while
 * shots repeat and pause a set time after the last one. Coin sounds are throttled and rise in
 * pitch on quick pickups, and a coroutine cross-fades menu music against tavern music.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Audio : MonoBehaviour
{
	public AudioSource UfoLandingSound;
	public AudioSource CoinSound;
	public AudioSource PowerUpSound;
	public AudioSource AHitSound;
	public AudioSource BHitSound;
	public AudioSource DoubleTap;
	public AudioSource ExplosionSound;
	public AudioSource JumpSound;
	
	public AudioSource AxeHitAudio;
	public AudioSource AxePowerHitAudio;
	public AudioSource AxeThrowAudio;
	public AudioSource BosEnterAudio;
	public AudioSource BossDeathAudio;
	public AudioSource BosWinAudio;
	public AudioSource DeathAudio;
	public AudioSource NormalHitAudio;
	public AudioSource PerfectHitAudio;
	public AudioSource SideSpinAudio;
	public AudioSource SkeletonGrowlAudio;
	public AudioSource SkeletonHit;
	public AudioSource SkeletonPowerHit;
	public AudioSource SpinAudio;
	public AudioSource CrashAudio;
	public AudioSource SkeletonDeathAudio;

	public AudioSource MenuMusic;
	public AudioSource GameMusic;
	public AudioSource ReviveMusic;
	public AudioSource BossBattleMusic;
	
	public AudioSource TavernMusic;
	public AudioSource TavernAmbient;
	float tavernMusicDefaultVolume;
	float tavernAmbientDefaultVolume;
	
	public AudioSource[] WeaponsSfx;

	public AudioSource GrenadeExplosionAudio;
	public AudioSource RocketExplosionAduio;
	public AudioSource RocketStartAduio;
	public AudioSource ReloadingAudio;
	public AudioSource ReloadDoneAudio;

	private List<AudioSource> _sfxList;
	
	private float maxVolume = 1f;
	
	private static Audio _instance;

	public float lastTimePickUp = 0.0f;
	public float pitch = 0.0f;

    // for control sfx
    public void MuteSFX(bool mute)
    {
        int volume = mute == true ? 0 : 1;
        NGUITools.soundVolume = volume;
        // The list also holds the weapon sources, so they get full volume here and the next loop
        // then scales them to 0.4.
        foreach (AudioSource sfx in _sfxList)
            sfx.volume = volume;
        foreach (AudioSource weaponSfx in WeaponsSfx)
            weaponSfx.volume = volume * 0.4f;
    }

    // for controler bgs
    public void MuteBGS(bool mute)
    {
        int volume = mute == true ? 0 : 1;
        // Only menu music is affected; the other music sources keep their volume.
        MenuMusic.volume = volume * 0.4f;
    }
	
	/// <summary>
	/// Runs for about two seconds; ratio climbs from 0 to 1 when fading in and falls from 1 to 0
	/// when fading out.
	/// </summary>
	IEnumerator BlendTavernMusic(bool tavernIn)
	{
		const float Duration = 2f;
		float t = Duration;
		float ratio = 0f;
		
		
		if (tavernIn)
		{
			TavernMusic.volume = 0f;
			TavernAmbient.volume = 0f;
			
			TavernMusic.Play();
			TavernAmbient.Play();
			
			MuteSFX(true);
		}
		
		while (t > 0f)
		{
			t -= Time.deltaTime;
			
			if (tavernIn)
			{
				// For example, fading in with 1.5 seconds left gives ratio 0.25, so menu music is
				// at 0.75 and the tavern sources are at a quarter of their default volumes.
				ratio = 1f - (t / Duration);
			}
			else
			{
				ratio = (t / Duration);
			}
			
			MenuMusic.volume = Mathf.Lerp(1f, 0f, ratio);
			TavernMusic.volume = Mathf.Lerp(0f, tavernMusicDefaultVolume, ratio);
			TavernAmbient.volume = Mathf.Lerp(0f, tavernAmbientDefaultVolume, ratio);

			yield return 0f;
		}
		
		// After a fade-out the tavern sources stop, their default volumes are restored and effects
		// are unmuted, which undoes the fade-in setup.
		if (!tavernIn)
		{
			TavernMusic.Stop();
			TavernAmbient.Stop();
			
			TavernMusic.volume = tavernMusicDefaultVolume;
			TavernAmbient.volume = tavernAmbientDefaultVolume;
			
			MuteSFX(false);
		}

		yield return 0f;
	}

	public static Audio Instance
	{
		get
		{
            _instance = GameObject.Find("Audio").GetComponent<Audio>();
			return _instance;
		}
	}

    void Awake()
    {
        DontDestroyOnLoad(this);
		lastTimePickUp = Time.timeSinceLevelLoad;
		
		CoinSound.volume = 1.0f;
		
        // Sources left out of this list, such as the music, UFO landing and boss sounds, are not
        // touched by MuteSFX or StopAllSfx.
        _sfxList = new List<AudioSource>(
            new AudioSource[]
        {
            CoinSound,
            PowerUpSound,
            AHitSound,
            BHitSound,
			DoubleTap,
			ExplosionSound,
			JumpSound,
			
			AxeHitAudio,
			AxePowerHitAudio,
			AxeThrowAudio,
			DeathAudio,
			NormalHitAudio,
			PerfectHitAudio,
			SideSpinAudio,
			SkeletonGrowlAudio,
			SkeletonHit,
			SkeletonPowerHit,
			SpinAudio,
			CrashAudio,
			SkeletonDeathAudio,
			
			GrenadeExplosionAudio,
			RocketExplosionAduio,
			RocketStartAduio,
			ReloadingAudio,
			ReloadDoneAudio
        });
		_sfxList.AddRange(WeaponsSfx);
    }
	
	// Use this for initialization
	void Start ()
	{
		MenuMusic.Play();
	}
	
	public static void EnableMusic(bool enable)
	{
		if (enable)
		{
			Instance.MenuMusic.Play();
		}
		else
		{
			Instance.MenuMusic.Pause();
		}
	}

    public void StopAllSfx()
    {
        foreach (AudioSource sfx in _sfxList)
            sfx.Stop();
    }
	
	public void PlayShoot(float time)
	{
		// Calls made while the sound plays cancel the pending pause, so continuous firing extends
		// it; weapons 2, 7 and 8 instead restart on every call.
		if (WeaponsSfx[CharacterManager.Instance.ChosenWeapon].isPlaying)
		{
			CancelInvoke("StopShoot");
			
			if (CharacterManager.Instance.ChosenWeapon == 2 || CharacterManager.Instance.ChosenWeapon == 7 || CharacterManager.Instance.ChosenWeapon == 8)
			{
				WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Stop();
				WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Play();
			}
		}
		else
		{
			WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Play();
		}
		
		Invoke("StopShoot", time);

	}

	private void StopShoot()
	{
		// Weapons 2, 7 and 8 are never paused here and play to their end.
		if (CharacterManager.Instance.ChosenWeapon == 2 || CharacterManager.Instance.ChosenWeapon == 7 || CharacterManager.Instance.ChosenWeapon == 8)
		{
			return;
		}

		WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Pause();
	}

	public void PlayCoin()
	{
		if (CoinSound.isPlaying)
		{
			// A restart within the first 0.1 seconds is put off until that mark, e.g. at time 0.04
			// it retries after 0.06 seconds.
			if (CoinSound.time < 0.1f)
			{
				Invoke("PlayCoin", 0.1f - CoinSound.time);
				return;
			}
		}
		
		CancelInvoke("PlayCoin");
		CoinSound.Play();
		
		// Each pickup less than 0.15 seconds after the last raises pitch by 0.1, up to 1, so the
		// sound's pitch is 0.9 after the first quick pickup and at most 2.7; a slower pickup sets it
		// back to 0.7.
		if((Time.time - lastTimePickUp) < 0.15f)
		{
			pitch = Mathf.Clamp01(pitch + 0.1f);
			CoinSound.pitch = 0.7f + pitch * 2;
		}
		else
		{
			pitch = 0.0f;
			CoinSound.pitch = 0.7f + pitch * 2;
		}
		
		lastTimePickUp = Time.time;
	}
	
	public void PlayPowerUp()
	{
		// Stopping first makes each call restart the sound from the beginning.
		if(PowerUpSound.isPlaying)
		{
			PowerUpSound.Stop();
			PowerUpSound.Play();
		}
		else
		{
			PowerUpSound.Play();
		}
	}
	
	public void PlayExplosion()
	{
		if(ExplosionSound.isPlaying)
		{
			ExplosionSound.Stop();
			ExplosionSound.Play();
		}
		else
		{
			ExplosionSound.Play();
		}
	}
	
	public void PlayJump(float pitch = 1f)
	{
		// Pitch is set before the restart so it applies to this jump.
		JumpSound.pitch = pitch;
		if(JumpSound.isPlaying)
		{
			JumpSound.Stop();
			JumpSound.Play();
		}
		else
		{
			JumpSound.Play();
		}
	}
}
