using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pencil button: while edit is on, number buttons toggle notes instead of entering digits.
/// </summary>
public class CreateNote : MonoBehaviour, IPointerDownHandler
{
    public bool edit;

    public void OnPointerDown(PointerEventData eventData)
    {
        edit = !edit;
    }
}
