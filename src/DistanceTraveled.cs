/*
 * Measures how far an object has moved along the x axis between a start object and an end object,
 * and publishes the result each frame as a static percentage through OnPercentChanged. Start fills
 * in missing endpoints from the PlayerInput and ZoneFinish objects and precomputes the size of one
 * percent. Update turns the current x into a percentage.
 */
using UnityEngine;
using UnityEngine.Events;

public class DistanceTraveled : MonoBehaviour
{
    public GameObject gameObjectStartPos;
    public GameObject gameObjectCurrentPos;
    public GameObject gameObjectEndPos;

    [HideInInspector]
    public Vector2 vectorStartPos;
    [HideInInspector]
    public Vector2 vectorCurrentPos;
    [HideInInspector]
    public Vector2 vectorEndPos;
    [HideInInspector]
    public float length;
    [HideInInspector]
    public float onePrercent;
    public static float percentTraveled = 0;
    public static UnityEvent<float> OnPercentChanged = new UnityEvent<float>();

    void Start()
    {
        percentTraveled = 0;
        
        if (gameObjectStartPos == null)
        {
            gameObjectStartPos = FindObjectOfType<PlayerInput>().gameObject;
            // The current-position object is filled in only when the start object was missing.
            gameObjectCurrentPos = gameObjectStartPos;
        }
        if (gameObjectEndPos == null)
        {
            gameObjectEndPos = FindObjectOfType<ZoneFinish>().gameObject;
        }
        
        vectorStartPos = gameObjectStartPos.transform.position;
        vectorEndPos = gameObjectEndPos.transform.position;
        // The sign cancels in Update, so either direction works. For example, start x = 10 and end
        // x = -90 give length 100 and onePrercent 1; a current x of -40 then gives (10 - -40) / 1
        // = 50.
        length = vectorStartPos.x - vectorEndPos.x;
        onePrercent = length / 100;
    }

    private void Update()
    {
        vectorCurrentPos = gameObjectCurrentPos.transform.position;
        // The value is not clamped, so it can drop below 0 or pass 100. If start and end share an
        // x, onePrercent is zero and the division gives infinity or NaN.
        percentTraveled = (vectorStartPos.x - vectorCurrentPos.x) / onePrercent;
        OnPercentChanged.Invoke(percentTraveled);
    }
}
