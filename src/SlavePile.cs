using UnityEngine;

/// <summary>
/// The pile of pawns that a ConnectingPawn belongs to.
/// </summary>
public class SlavePile : MonoBehaviour
{
}
