/*
 * On each physics step, points the object's up axis along its movement since the previous step,
 * then adds a further z rotation of addAngle degrees.
 */
using UnityEngine;

public class DustRotation : MonoBehaviour 
{
	public float addAngle = 90;

	private Vector3 oldPosition;
	private Vector3 direction;

    void Start()
    {
        oldPosition = gameObject.transform.position;
    }

    void FixedUpdate()
	{
		ChangeRotation();
		oldPosition = gameObject.transform.position;
	}

	private void ChangeRotation()
	{
		direction = gameObject.transform.position - oldPosition;
		// Passing Vector3.forward as the view direction and the movement as up keeps the rotation
		// in the XY plane.
		transform.rotation = Quaternion.LookRotation(Vector3.forward, direction);
		transform.rotation = transform.rotation * Quaternion.Euler(0, 0, addAngle);
    }
}
