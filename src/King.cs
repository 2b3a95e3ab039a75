/*
 * Relays OnFall from the FallingChecker on the same object as the static OnKingDeath event; Awake
 * needs that checker present, and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;

public class King : MonoBehaviour
{
    public static event Action OnKingDeath;

    private FallingChecker fallingChecker_;

    private void Awake()
    {
        fallingChecker_ = GetComponent<FallingChecker>();
        fallingChecker_.OnFall += FallHandler;
    }

    private void OnDestroy()
    {
        fallingChecker_.OnFall -= FallHandler;
    }

    /// <summary>
    /// A hard fall kills the King.
    /// </summary>
    private void FallHandler()
    {
        OnKingDeath?.Invoke();
    }
}
