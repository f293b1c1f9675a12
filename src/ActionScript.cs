/*
 * Drives the look of one action card: its sprite, a dimmed state with an overlay icon, or an
 * active state with an animated glow frame. Awake finds the three child images and gives Glow its
 * own material copy. SetNoResources, SetDisabled and SetActive then change that copy. SetAction
 * stores the UnitAction that card lists match cards by.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using static Battle;

public class ActionScript : MonoBehaviour
{
    /// <summary>
    /// Set only by SetAction and null until it runs.
    /// </summary>
    public UnitBattleAction UnitAction { get; private set; }

    private Image Glow;
    private Image Image;
    private Image Overlay;

    private static readonly int FrameColorID = Shader.PropertyToID("_FrameColor");
    private static readonly int CenterAlphaID = Shader.PropertyToID("_CenterAlpha");
    private static readonly int GlowFalloffID = Shader.PropertyToID("_GlowFalloff");
    private static readonly int FrameThicknessID = Shader.PropertyToID("_FrameThickness");
    private static readonly int FrameSharpnessID = Shader.PropertyToID("_FrameSharpness");
    private static readonly int FramePositionID = Shader.PropertyToID("_FramePosition");

    private Material glowMaterial;

    private void Awake()
    {
        // Children are found by the paths Canvas/Glow, Canvas/Image and Canvas/Overlay; a missing
        // child makes Find return null and the chained call throw a NullReferenceException.
        Glow = transform.Find("Canvas").transform.Find("Glow").GetComponent<Image>();
        Image = transform.Find("Canvas").transform.Find("Image").GetComponent<Image>();
        Overlay = transform.Find("Canvas").transform.Find("Overlay").GetComponent<Image>();

        // Each card gets its own copy, so frame color and glow values set here stay on this card
        // instead of on every image sharing the original material.
        glowMaterial = new Material(Glow.material);
        Glow.material = glowMaterial;
    }

    // The copied material is released with its card.
    private void OnDestroy()
    {
        Destroy(glowMaterial);
    }

    public void SetAction(UnitBattleAction unitAction)
    {
        UnitAction = unitAction;
        // With no image name, the prefab's sprite and colors are left as they are.
        if (!string.IsNullOrEmpty(unitAction.Action.Template.Image))
        {
            Image.sprite = Images.GetSprite(unitAction.Action.Template.Image);
            Image.color = Color.white;
            Glow.color = Color.white;
        }
    }
    public void SetNoResources()
    {
        glowMaterial.SetColor(FrameColorID, Color.gray);
        // Half brightness at 70 % opacity dims the art; SetDisabled uses the same tint and differs
        // only in the overlay icon.
        Image.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
        Overlay.sprite = Images.GetSprite("Icon/ActionStop");
        Overlay.color = new Color(1f, 0f, 0.325f, 0.392f);
    }
    public void SetDisabled()
    {
        glowMaterial.SetColor(FrameColorID, Color.gray);
        Image.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
        Overlay.sprite = Images.GetSprite("Icon/ActionLock");
        Overlay.color = new Color(1f, 0f, 0.325f, 0.392f);
    }
    public void SetActive()
    {
        glowMaterial.SetColor(FrameColorID, Color.green);

        Vector3 scl = transform.localScale;
        // Scale is multiplied, not set, so each call grows the card by another 20 %: two calls
        // give 1.44.
        transform.localScale = new Vector3(scl.x * 1.2f, scl.y * 1.2f, 1);
        StartCoroutine(GlowCoroutine());
    }

    /// <summary>
    /// Ping-pongs two shader values every frame: sharpness between 0.15 and 0.2, and frame position
    /// between 0.05 and 0.2, both at 0.1 per second, so sharpness turns every 0.5 s and position
    /// every 1.5 s. Each value is clamped to its bound before reversing, so a long frame cannot
    /// push it past.
    /// </summary>
    private IEnumerator GlowCoroutine()
    {
        float sharpness = 0.2f;
        float sharpnessSpeed = 0.1f;
        int sharpnessDirection = -1;

        float position = 0.1f;
        float positionSpeed = 0.1f;
        float positionDirection = 1f;

        // The loop stops once the copied material reads as null, as it does after OnDestroy
        // destroys it.
        while (glowMaterial != null)
        {
            sharpness += sharpnessSpeed * sharpnessDirection * Time.deltaTime;
            if (sharpness < 0.15f)
            {
                sharpness = 0.15f;
                sharpnessDirection = 1;
            }
            else if (sharpness > 0.2f)
            {
                sharpness = 0.2f;
                sharpnessDirection = -1;
            }
            glowMaterial.SetFloat(FrameSharpnessID, sharpness);

            position += positionSpeed * positionDirection * Time.deltaTime;
            if (position < 0.05f)
            {
                position = 0.05f;
                positionDirection = 1f;
            }
            else if (position > 0.2f)
            {
                position = 0.2f;
                positionDirection = -1f;
            }
            glowMaterial.SetFloat(FramePositionID, position);
            yield return null;
        }
    }
}
