/*
 * Animates the object as an endless hop combined with a periodic squash, both advanced from
 * Update. UpdateJump moves a vertical velocity under constant gravity, lands, waits a short pause
 * and launches again, and it writes only a height offset above the position saved in Start.
 * UpdateSquash runs its own timer that plays a one-second scale squash every few seconds. Start
 * must capture the position and scale first, because both animations work relative to those saved
 * values.
 */
using TMPro;
using UnityEngine;

public class CompletedQuestScript : MonoBehaviour
{
    private float bounceHeight = 0.5f;
    private float gravity = 9.8f;
    private float groundPause = 0.1f;
    private float squashAmount = 0.9f;
    private float squashDuration = 1.0f;
    private float squashInterval = 3f;

    private Vector3 startPosition;
    private Vector3 originalScale;
    private float verticalVelocity;
    private float currentHeight;
    private float jumpCooldown;
    private bool isJumping = false;
    private float initialVelocity;
    private float squashTimer = 0f;
    private bool isSquashing = false;

    void Start()
    {
        startPosition = transform.position;
        originalScale = transform.localScale;
        // The launch speed comes from v² = 2gh, so the peak height equals bounceHeight:
        // sqrt(2·9.8·0.5) ≈ 3.13 per second, which gives about 0.64 s in the air before each 0.1 s
        // pause.
        initialVelocity = Mathf.Sqrt(2 * gravity * bounceHeight);
        StartJump();
    }

    void Update()
    {
        UpdateJump();
        UpdateSquash();
    }

    void UpdateJump()
    {
        if (isJumping)
        {
            verticalVelocity -= gravity * Time.deltaTime;
            currentHeight += verticalVelocity * Time.deltaTime;

            if (currentHeight <= 0)
            {
                // Clamping to zero keeps the object from ending below its start when a large
                // deltaTime overshoots the ground.
                currentHeight = 0;
                verticalVelocity = 0;
                isJumping = false;
                jumpCooldown = groundPause;
            }
        }
        else
        {
            jumpCooldown -= Time.deltaTime;

            if (jumpCooldown <= 0)
            {
                StartJump();
            }
        }

        transform.position = new Vector3(startPosition.x, startPosition.y + currentHeight, startPosition.z);
    }

    void UpdateSquash()
    {
        squashTimer += Time.deltaTime;

        // The timer resets when a squash starts but not when it ends, so squashes begin every 3 s,
        // measured from one start to the next.
        if (!isSquashing && squashTimer >= squashInterval)
        {
            isSquashing = true;
            squashTimer = 0f;
        }

        if (isSquashing)
        {
            if (squashTimer <= squashDuration)
            {
                // The sine over 0..π rises from 0 to 1 and back to 0. At its peak, X shrinks to
                // 0.1 of the original and Y grows to 1.45 of it.
                float progress = Mathf.Sin((squashTimer / squashDuration) * Mathf.PI);
                float xScale = originalScale.x * (1f - progress * squashAmount);
                float yScale = originalScale.y * (1f + progress * squashAmount * 0.5f);
                transform.localScale = new Vector3(xScale, yScale, originalScale.z);
            }
            else
            {
                transform.localScale = originalScale;
                isSquashing = false;
            }
        }
        else
        {
            // Between squashes, the scale moves a fraction of 10·deltaTime toward the original
            // each frame.
            transform.localScale = Vector3.Lerp(transform.localScale, originalScale, Time.deltaTime * 10f);
        }
    }

    void StartJump()
    {
        isJumping = true;
        verticalVelocity = initialVelocity;
        currentHeight = 0;
    }
}
