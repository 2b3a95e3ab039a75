/*
 * Plays the king's death effect. On the static king-death event it starts a coroutine that
 * alternates the king's sprite between colorFlashing and its starting colour, and it plays a
 * one-shot FMOD sound. When the flashing ends it raises the static OnDeathAnimationPlayed event.
 * Start uses the king field if it is set, otherwise the first King found in the scene, and records
 * the sprite's colour at that moment.
 */
using UnityEngine;
using UnityEngine.Events;

public class DeathAnimation : MonoBehaviour
{
    public King king;
    
    public float timeDelay = 0.2f;
    public int times = 3;
    public Color colorFlashing;
    private SpriteRenderer spriteRendererKing;
    public Sound soundDeath;
    public static UnityEvent OnDeathAnimationPlayed = new UnityEvent();
    
    private Color colorNormal;

    void Start()
    {
        if (king == null)
        {
            king = FindObjectOfType<King>();
            spriteRendererKing = king.GetComponent<SpriteRenderer>();
            colorNormal = spriteRendererKing.color;
        }
        else
        {
            spriteRendererKing = king.GetComponent<SpriteRenderer>();
            colorNormal = spriteRendererKing.color;
        }
        
        King.OnKingDeath += ShowDeathAnimation;
    }

    
    void Update()
    {
        
    }
    
    private bool isPlayingDeathAnimation_;

    private void OnDestroy()
    {
        King.OnKingDeath -= ShowDeathAnimation;
    }

    public void ShowDeathAnimation()
    {
        // The flag is set on the first call, so later death events start neither the flashing nor
        // the sound again.
        if (!isPlayingDeathAnimation_)
        {
            StartCoroutine(ShowDeathAnimationCoroutine(timeDelay, times));
            soundDeath.Load();
            soundDeath.instance.start();
            // Releasing straight after start lets FMOD free the instance once the sound has
            // finished, so nothing needs to stop it later.
            soundDeath.instance.release();
        }

        isPlayingDeathAnimation_ = true;
    }

    System.Collections.IEnumerator ShowDeathAnimationCoroutine(float timeDelay, int times)
    {
        // Total running time is times × 2 × timeDelay; the defaults give 3 × 2 × 0.2 = 1.2 seconds
        // before the event fires.
        for (int i = 0; i < times; i++)
        {
            spriteRendererKing.color = colorFlashing;
            yield return new WaitForSeconds(timeDelay);
            spriteRendererKing.color = colorNormal;
            yield return new WaitForSeconds(timeDelay);
        }

        OnDeathAnimationPlayed.Invoke();
    }

}
