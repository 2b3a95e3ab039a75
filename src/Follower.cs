using UnityEngine;

public class Follower : MonoBehaviour
{
    [SerializeField]
    private Transform transformToFollow_;

    [SerializeField]
    private SoftMover mover_;

    private void Update()
    {
        // The target is set in Update and taken again in LateUpdate, after other scripts have moved
        // the followed transform, just before the mover steps.
        mover_.TargetPosition = transformToFollow_.position;
    }

    private void LateUpdate()
    {
        mover_.TargetPosition = transformToFollow_.position;
        mover_.LateUpdate(Time.deltaTime);
    }
}
