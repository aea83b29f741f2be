using UnityEngine;

/// <summary>
/// Wiggles its object once, then removes itself.
/// </summary>
public class SpinObject : MonoBehaviour
{
    public float duration = 0.1f;

    void Start()
    {
        Vector3 scale = transform.localScale;
        LeanTween.scale(gameObject, scale * 1.2f, duration);
        LeanTween.scale(gameObject, scale, duration).setDelay(duration).setEase(LeanTweenType.easeOutBack);
        LeanTween.delayedCall(gameObject, duration * 2, () => Destroy(this));
    }
}
