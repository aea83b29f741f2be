using UnityEngine;

/// <summary>
/// Destroys its object after some seconds.
/// </summary>
public class DestroyAfterSeconds : MonoBehaviour
{
    public float seconds = 2f;

    void Start()
    {
        Destroy(gameObject, seconds);
    }
}
