using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SelectGrid : MonoBehaviour, IPointerDownHandler
{
    Transform gm;
    bool enter;
    /// <summary>
    /// Tapping flips this cell's gridsSelected flag after clearing the other selections and number
    /// highlights.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("Select Grid");
        //remove selection colours from all cells
        gm.GetComponent<GameManager>().UnSelectAll();

        //remove highlights from numbers using the number button
        gm.GetComponent<HighlightNumbers>().UnSelectNumbers();

        //toggle button on and off 
        int x, y;
        // The cell name is parsed with the first character as the row and the third as the column.
        // A failed parse gives 0, which selects that row or column.
        Int32.TryParse(transform.name.Substring(0, 1), out x);
        Int32.TryParse(transform.name.Substring(2, 1), out y);

        gm.GetComponent<GameManager>().gridsSelected[x, y] = !gm.GetComponent<GameManager>().gridsSelected[x, y];
    }

    // Use this for initialization
    void Start()
    {

        gm = GameObject.Find("GameManager").transform;
    }
}
