/*
 * Starts the gameplay music when the scene starts. It stops the music with a fade-out and releases
 * the instance when the king dies, when the finish zone is entered, or when this object is
 * destroyed.
 */
using UnityEngine;

public class SoundGame : MonoBehaviour
{
	public Sound soundGameplayMusic;
    void Start()
    {
		soundGameplayMusic.Load();
		soundGameplayMusic.instance.start();
		King.OnKingDeath += StopMusic;
        ZoneFinish.OnZoneEnter += StopMusic;
    }

    void Update()
    {
        
    }

    private void OnDestroy()
	{
		King.OnKingDeath -= StopMusic;
        ZoneFinish.OnZoneEnter -= StopMusic;
        soundGameplayMusic.instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        soundGameplayMusic.instance.release();
    }

    public void StopMusic()
    {
        soundGameplayMusic.instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        soundGameplayMusic.instance.release();
    }
}
