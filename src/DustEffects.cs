/*
 * Shows a dust sprite while the watched object is steady and hides it while it moves vertically.
 * The static FallingCheckerFensanix events drive this. The king's death hides the sprite for good.
 * After each hide, the sprite waits timeForBeginAppear seconds and then raises its alpha by
 * smoothAppear per second until it is opaque. The subscriptions are static delegates, so PlayAnim
 * still reaches the object after it has been deactivated and can switch it back on.
 */
using UnityEngine;

public class DustEffects : MonoBehaviour 
{
    public FallingChecker fallingChecker;
    public float smoothAppear = 2f;
    public float timeForBeginAppear = 0.2f;

    [SerializeReference]
    private bool hide = false;
    private float timeForBeginAppearCurrent;
    private Animator animator_;
    private SpriteRenderer spriteRenderer;
    private Color colorOriginal;
    private Color colorChange = Color.white;

    void Start()
    {
        if (fallingChecker == null)
        {
            fallingChecker = GetComponentInParent<FallingChecker>();
        }

        animator_ = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Shown and hidden by the static Fensanix events, not by the FallingChecker field.
        FallingCheckerFensanix.OnGround += PlayAnim;
        FallingCheckerFensanix.OnFalling += StopAnim;
        King.OnKingDeath += HideAnim;

        // colorChange starts as transparent white, so multiplying it by the original colour keeps
        // the original RGB and scales only the alpha.
        colorChange.a = 0;
        colorOriginal = spriteRenderer.color;
    }

    void Update()
    {
        if (colorChange.a < 1 && !hide)
        {
            // The countdown starts at 0, so the first fade waits only one frame. After a StopAnim
            // it waits the full delay. For example, with the defaults the fade takes 0.2 s of
            // delay and then 1 / 2 = 0.5 s.
            if (timeForBeginAppearCurrent < 0)
            {
                colorChange.a = colorChange.a + smoothAppear * Time.deltaTime;
                spriteRenderer.color = colorChange * colorOriginal;
            }
            else
            {
                timeForBeginAppearCurrent = timeForBeginAppearCurrent - Time.deltaTime;
            }
		}
    }
    private void OnDestroy()
    {
        FallingCheckerFensanix.OnGround -= PlayAnim;
        FallingCheckerFensanix.OnFalling -= StopAnim;
        King.OnKingDeath -= HideAnim;
    }
    private void PlayAnim()
    {
        if (!hide)
        {
            // Reactivating the object lets Update run again, so a fade that was reset by StopAnim
            // continues from zero alpha.
            gameObject.SetActive(true);
            spriteRenderer.enabled = true;
        }
    }

    private void StopAnim()
    {
        if (!hide)
        {
            spriteRenderer.enabled = false;
            // The reset runs only while the object is still active, so repeated falling events
            // during a hide do not restart the delay.
            if (gameObject.activeSelf)
            {
                colorChange.a = 0.0f;
                spriteRenderer.color = colorChange * colorOriginal;
                timeForBeginAppearCurrent = timeForBeginAppear;
                animator_.Play("Stop");
                animator_.StopPlayback();
                gameObject.SetActive(false);
            }  
        }
    }

    private void HideAnim()
    {
        // Once hide is set, PlayAnim, StopAnim and the fade all stop acting, and the sprite stays
        // off for the rest of the object's life.
        hide = true;
        if (gameObject.activeSelf)
        {
            animator_.StopPlayback();
            gameObject.SetActive(false);
        }
    }

    //returns true if timer <= 0
    private bool DurationCheck(ref float timer, float original)
    {
        // On a true result the timer is refilled with original, so it can be used as a repeating
        // countdown.
        if (timer <= 0)
        {
            timer = original;
            return true;
        }
        return false;
    }
}
