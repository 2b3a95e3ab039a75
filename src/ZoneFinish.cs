using System;
using UnityEngine;

/// <summary>
/// The zone at the level's end.
/// </summary>
public class ZoneFinish : MonoBehaviour
{
    public static event Action OnZoneEnter;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnZoneEnter?.Invoke();
    }
}
