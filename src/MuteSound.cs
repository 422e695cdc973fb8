/*
 * Toggles one of three saved settings, chosen by MuteType: music volume, sound-effect volume or
 * the IsBlood flag. Each toggle writes the new value to UserData, shows SoundOnInfo or
 * SoundOffInfo, flips isMuted and saves. The two volume toggles also tell Audio whether to mute.
 * Start seeds isMuted from the current value and calls the toggle once, so the saved state is
 * applied again rather than changed.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour {
	public EMuteType MuteType;
	private bool isMuted;
    public GameObject SoundOnInfo;
    public GameObject SoundOffInfo;

	void Start () {
        if (MuteType == EMuteType.Music) {
            // Volumes above 0.5 count as on. For example, 0.7 gives isMuted true, and MuteMusic
            // then sets the volume to 1 and flips isMuted to false. A volume of 0.3 becomes 0.
            isMuted = UserData.BGSVolume > 0.5f;
            MuteMusic();
        }
        else if (MuteType == EMuteType.Sfx) {
            isMuted = UserData.SFXVolume > 0.5f;
            MuteSfx();
        }
        else {
            isMuted = UserData.IsBlood;
            MuteBlood();
        }
	}
	
	public void MuteMusic()
	{
		if(isMuted)
		{
            UserData.BGSVolume = 1f;
            SoundOnInfo.SetActive(true);
            SoundOffInfo.SetActive(false);
		}
		else 
		{
			UserData.BGSVolume = 0;
            SoundOnInfo.SetActive(false);
            SoundOffInfo.SetActive(true);
		}
		// After the flip, isMuted is true exactly when the volume was just set to 0, and that
		// value is what MuteBGS receives.
		isMuted = !isMuted;
		Audio.Instance.MuteBGS(isMuted);
		UserData.Save();
	}
	
	public void MuteSfx()
	{
        if (isMuted) {
			UserData.SFXVolume = 1f;
            SoundOnInfo.SetActive(true);
            SoundOffInfo.SetActive(false);
		}
		else 
		{
			UserData.SFXVolume = 0;
            SoundOnInfo.SetActive(false);
            SoundOffInfo.SetActive(true);
		}
		isMuted=!isMuted;
		Audio.Instance.MuteSFX(isMuted);
		UserData.Save();
	}
	
	public void MuteBlood()
	{
		if(isMuted)
		{
			UserData.IsBlood = true;
            SoundOnInfo.SetActive(true);
            SoundOffInfo.SetActive(false);
		}
		else 
		{
			UserData.IsBlood = false;
            SoundOnInfo.SetActive(false);
            SoundOffInfo.SetActive(true);
		}
		isMuted=!isMuted;
		UserData.Save();
	}
	
	public enum EMuteType
	{
		Music,
		Sfx,
		Blood
	}
}
