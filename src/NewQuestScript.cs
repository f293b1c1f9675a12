/*
 * Makes the object hop up and down over and over while it sways side to side. The hop follows a
 * fixed cycle timer, and the sway follows global time. Disabling the object puts back its starting
 * position and clears its rotation.
 */
using TMPro;
using UnityEngine;

public class NewQuestScript : MonoBehaviour
{
    private float bounceHeight = 0.5f;
    private float jumpDuration = 0.8f;
    private float groundPause = 0.1f;
    private float maxRingAngle = 15f;
    private float ringSpeed = 10f;
    private Vector3 startPosition;
    private float jumpTimer;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        // One cycle is 0.8 s in the air plus a 0.1 s pause on the ground, which is 0.9 s in total.
        float totalCycle = jumpDuration + groundPause;
        jumpTimer += Time.deltaTime;
        if (jumpTimer >= totalCycle)
        {
            // Subtracting the cycle length instead of resetting to zero keeps the leftover time,
            // so the cycle does not drift on uneven frames.
            jumpTimer -= totalCycle;
        }

        float currentHeight = CalculateJumpHeight(jumpTimer);
        transform.position = new Vector3(startPosition.x, startPosition.y + currentHeight, startPosition.z);
        
        // The sway uses Time.time, not jumpTimer, so it runs separately from the hop, between -15
        // and +15 degrees.
        float currentAngle = Mathf.Sin(Time.time * ringSpeed) * maxRingAngle;
        transform.rotation = Quaternion.Euler(0, 0, currentAngle);
    }

    float CalculateJumpHeight(float time)
    {
        if (time >= jumpDuration)
        {
            return 0f;
        }

        float t = time / jumpDuration;
        // This parabola is 0 at t=0 and t=1 and reaches 1 at t=0.5. Example: t=0.25 gives
        // -4*0.0625+1=0.75, so the height is 0.75*0.5=0.375.
        float heightFactor = -4f * (t - 0.5f) * (t - 0.5f) + 1f;
        return heightFactor * bounceHeight;
    }

    private void OnDisable()
    {
        // startPosition is saved once in Start. Later changes to the object's position are
        // overwritten by the animation and by this reset.
        transform.position = startPosition;
        transform.rotation = Quaternion.identity;
    }
}
