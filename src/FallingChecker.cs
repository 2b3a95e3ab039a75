/*
 * Compares the checked transform's height with the previous frame in LateUpdate and raises
 * instance events. OnFly fires on every frame whose drop exceeds verticalChangeForFalling_, and
 * OnGround on every frame whose drop does not. OnFall fires once time spent in drops above
 * verticalChangeForFallingLoud_ has reached durationOfChangeForFalling_ and a frame without such a
 * drop follows.
 */
using System;
using UnityEngine;

public class FallingChecker : MonoBehaviour
{
	public event Action OnFall;
	public event Action OnFly;
	public event Action OnGround;

	[SerializeField]
	private float verticalChangeForFalling_;

	[SerializeField]
	private float verticalChangeForFallingLoud_;

	[SerializeField]
	private float durationOfChangeForFalling_;

	[SerializeField]
	private Transform transformToCheck;
	
	private bool isFalling_ = false;
	private bool isFallingLoud_ = false;
	private float fallingTime_ = 0;
	private Vector3 lastPosition_;

	private void Awake()
	{
		if (transformToCheck == null)
		{
			transformToCheck = transform;
		}

		lastPosition_ = transformToCheck.position;
	}

	private void LateUpdate()
	{
		// Only downward movement counts, because rising makes this difference negative.
		isFalling_ = lastPosition_.y - transformToCheck.position.y > verticalChangeForFalling_;
		isFallingLoud_ = lastPosition_.y - transformToCheck.position.y > verticalChangeForFallingLoud_;
		
		// fallingTime_ is reset only here, so separate short loud drops add up. For example, with
		// a duration of 0.5 s at 60 fps, about 30 loud frames are needed in total before a quiet
		// frame fires OnFall.
		if (!isFallingLoud_ && fallingTime_ >= durationOfChangeForFalling_)
		{
			FallHandler();
			fallingTime_ = 0;
		}

		if (isFallingLoud_)
		{
			fallingTime_ += Time.deltaTime;
		}

		if (!isFalling_)
		{
			GroundHandler();
		}

		if (isFalling_)
		{
			FlyHandler();
		}
		
		lastPosition_ = transformToCheck.position;
	}

	private void FallHandler()
	{
		OnFall?.Invoke();
	}

	private void FlyHandler()
	{
		OnFly?.Invoke();
	}

	private void GroundHandler()
	{
		OnGround?.Invoke();
	}
}
