/*
 * Jolts camTransform for shakeDuration seconds after DoShake, then restores it; a call during a
 * shake extends it without re-capturing the displaced position as the original.
 */
using UnityEngine;

/// <summary>
/// Shakes the camera briefly, then puts it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public Transform camTransform;
    public float shakeDuration = 0.3f;
    public float shakeAmount = 0.1f;

    private float shakeLeft;
    private Vector3 originalPos;

    public void DoShake()
    {
        if (shakeLeft <= 0)
        {
            originalPos = camTransform.localPosition;
        }
        shakeLeft = shakeDuration;
    }

    void Update()
    {
        if (shakeLeft > 0)
        {
            shakeLeft -= Time.deltaTime;
            // Direction flips every 0.02 s left: with 0.25 s left the quotient is 12, which is
            // even, so the offset is +shakeAmount.
            float side = (int)(shakeLeft / 0.02f) % 2 == 0 ? shakeAmount : -shakeAmount;
            camTransform.localPosition = shakeLeft > 0 ? originalPos + new Vector3(side, -side, 0) : originalPos;
        }
    }
}
