/*
 * Serializable pair of an FMOD event reference and an instance. Load replaces the stored instance
 * with a new one created from the reference, and callers start and release it.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
[System.Serializable]
public class Sound
{
    public EventReference reference;
    public EventInstance instance;

	public void Load()
    {
        instance = RuntimeManager.CreateInstance(reference);
    }

    private void Stop()
    {
        instance.stop(STOP_MODE.ALLOWFADEOUT);
    }
}
