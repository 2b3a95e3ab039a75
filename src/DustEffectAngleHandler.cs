/*
 * Every 0.1 seconds, turns the object about z so that it faces the direction it moved since the
 * previous sample.
 */
using UnityEngine;

public class DustEffectAngleHandler : MonoBehaviour
{
    private const float UPDATE_TIME_ = 0.1f;

    private Vector3 lastPosition_;
    private float updateTime = UPDATE_TIME_;

    private void Awake()
    {
        lastPosition_ = transform.position;
    }

    private void LateUpdate()
    {
        updateTime -= Time.deltaTime;

        if (updateTime > 0)
        {
            return;
        }

        updateTime = UPDATE_TIME_;

        Vector3 offset = transform.position - lastPosition_;
        offset.Normalize();
        // Acos of the normalised x gives 0 to 180 degrees, and the sign of y then chooses up or
        // down. For example, a move of (0, -1) gives 90 and then -90. A zero move normalises to
        // zero and also ends at -90, because y is not above 0.
        float angle = Mathf.Acos(offset.x) * Mathf.Rad2Deg;
        angle = offset.y > 0? angle : -angle;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        lastPosition_ = transform.position;
    }
}
