using UnityEngine;

/// <summary>
/// Moves a transform smoothly toward a target, driven by its owner each frame.
/// </summary>
[System.Serializable]
public class SoftMover
{
    [SerializeField]
    private Transform transform_;

    [SerializeField]
    private float speed_ = 5f;

    public Vector3 TargetPosition { get; set; }

    /// <summary>
    /// Covers the part speed_ * deltaTime of the way left, at most all of it, so it never overshoots.
    /// </summary>
    public void LateUpdate(float deltaTime)
    {
        float part = Mathf.Clamp01(speed_ * deltaTime);
        transform_.position = transform_.position + (TargetPosition - transform_.position) * part;
    }
}
