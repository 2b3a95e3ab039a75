/*
 * Holds global settings in static fields shared by every scene. Start fetches the FMOD master bus
 * at path "bus:/" into fmodBusMaster.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class SettingsHolder : MonoBehaviour
{
	public enum typeOfLeftPanel
	{
		AlwaysSee,
		AlwaysHiden
	}
	public enum typeOfDifficulty
    {
		Easy,
		Normal,
		Hard,
		Impossible
    }
	public static float commonSound = 1f;
	public static Bus fmodBusMaster;
	public static typeOfDifficulty difficulty = typeOfDifficulty.Hard;
	public static typeOfLeftPanel hideLeftPanelMode = typeOfLeftPanel.AlwaysHiden;

    void Start()
    {
		fmodBusMaster = RuntimeManager.GetBus("bus:/");
	}

    void Update()
    {
	}
}
