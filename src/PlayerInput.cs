using UnityEngine;

/// <summary>
/// Marks the object the player drives.
/// </summary>
public class PlayerInput : MonoBehaviour
{
}
