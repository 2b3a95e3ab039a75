/*
 * Each frame, compares the height of gameObjectCheck with the previous frame and raises the static
 * OnFalling when it changed by more than verticalChange_, or the static OnGround otherwise.
 */
using System;
using UnityEngine;

public class FallingCheckerFensanix : MonoBehaviour
{
    public static Action OnFalling;
    public static Action OnGround;
    public GameObject gameObjectCheck;
    [SerializeField]
    private float verticalChange_ = 0.06f;
    private Vector3 oldPosition_ = Vector3.zero;
    private Vector3 currentPosition_ = Vector3.zero;
    

    void Start()
    {
        oldPosition_ = gameObjectCheck.transform.position;
        currentPosition_ = oldPosition_;
    }

    
    void Update()
    {
        currentPosition_ = gameObjectCheck.transform.position;

        Check();

        oldPosition_ = currentPosition_;
    }

    private void Check()
    {
        // Absolute change is used, so rising also counts as falling. The limit applies per frame,
        // so it depends on frame rate: 0.06 at 60 fps is about 3.6 units per second.
        if (Math.Abs(currentPosition_.y - oldPosition_.y) > verticalChange_)
        {
            OnFalling?.Invoke();
        }
        else
        {
            OnGround?.Invoke();
        }
    }
}
