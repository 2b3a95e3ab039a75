/*
 * Loads this object's click sound and publishes it through the static soundClick, releasing the
 * previous holder's instance first.
 */
using UnityEngine;

public class SoundsFirstScene : MonoBehaviour
{
	public Sound soundClickS;
	public static Sound soundClick;
	
    void Start()
    {
		soundClickS.Load();
		// The null-conditional skips the release when no click sound has been published yet.
		soundClick?.instance.release();
		soundClick = soundClickS;
    }
}
