/*
 * After a five-second delay that also fires at once and repeats forever, snaps the object to 0.2
 * scale and queues ten tweens, started 0.2 seconds apart, easing it out-back down to 0.13.
 */
using UnityEngine;

public class ScaleOnTouch : MonoBehaviour
{
    void advancedExamples(){
        LeanTween.delayedCall(gameObject, 5.0f, ()=>
        {
            for(int i = 0; i < 10; i++){
                gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                LeanTween.scale(gameObject, new Vector3(0.13f, 0.13f, 0.13f), 1f).setDelay(i * 0.2f).setEase(LeanTweenType.easeOutBack);
            }
        }).setOnCompleteOnStart(true).setRepeat(-1);
    }
}
