/*
 * Abstract component contract: subclasses supply a lower-pawn link, a SlavePile and a hat and
 * bottom position.
 */
using UnityEngine;

public abstract class ConnectingPawn : MonoBehaviour
{
    public abstract ConnectingPawn BottomPawn { get; set; }
    public abstract SlavePile MainPile { get; set; }
    public abstract Vector3 HatPosition { get; }
    public abstract Vector3 BottomPosition { get; }
}
