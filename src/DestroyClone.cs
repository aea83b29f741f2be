using UnityEngine;

/// <summary>
/// Removes the hint tiles still on screen.
/// </summary>
public class DestroyClone : MonoBehaviour
{
    public void Destroy()
    {
        foreach (DestroyAfterSeconds tile in FindObjectsOfType<DestroyAfterSeconds>())
        {
            Destroy(tile.gameObject);
        }
    }
}
