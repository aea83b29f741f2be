using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a popup by scaling it up from nothing, or hides it by scaling it down.
/// </summary>
public class LeanTweenAnim : MonoBehaviour
{
    public float duration = 0.3f;

    public void ScaleUp(bool show)
    {
        if (show)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            LeanTween.scale(gameObject, Vector3.one, duration).setEase(LeanTweenType.easeOutBack);
        }
        else
        {
            LeanTween.scale(gameObject, Vector3.zero, duration);
        }
    }

    public IEnumerator ScaleUp(bool show, float delay)
    {
        yield return new WaitForSeconds(delay);
        ScaleUp(show);
    }
}
