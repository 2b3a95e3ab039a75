/*
 * Subscribes to the static king-death event in Start and unsubscribes in OnDestroy; on that event
 * it clears the Follow target of the Cinemachine virtual camera on this object.
 */
using UnityEngine;
using Cinemachine;

public class CameraFollowerStopper : MonoBehaviour
{
    private CinemachineVirtualCamera virtualCamera_;
    private void Awake()
    {
        virtualCamera_ = GetComponent<CinemachineVirtualCamera>();
    }
    private void Start()
    {
        King.OnKingDeath += OnKingDeathHandler;
    }
    private void OnDestroy()
    {
        King.OnKingDeath -= OnKingDeathHandler;
    }
    private void OnKingDeathHandler()
    {
        virtualCamera_.Follow = null;
    }
}
