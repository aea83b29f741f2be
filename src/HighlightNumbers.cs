/*
 * Handles a press on a board tile by clearing GameManager's selections, resetting every tile's red
 * highlight and border, then highlighting the row and column given by this object's name. Start
 * must run before any press, since it looks up the GameManager object that every other method
 * uses.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class HighlightNumbers : MonoBehaviour, IPointerDownHandler
{
    Transform gm;
    bool enter;

    public void OnPointerDown(PointerEventData eventData)
    {
        gm.GetComponent<GameManager>().UnSelectAll();
        UnSelectNumbers();
        SelectSameNumbers();
    }

    // Use this for initialization
    void Start()
    {
        gm = GameObject.Find("GameManager").transform;
    }

    public void UnSelectNumbers()
    {
        // Walks all 81 tiles, each found as a GameManager child named row,column; a tile lacking a
        // red highlight or a border simply skips that part.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                var tile = gm.FindChild(i + "," + j);

                if (tile.FindChild("Highlight Red") != null)
                {
                    GameObject highlight = tile.FindChild("Highlight Red").gameObject;
                    highlight.SetActive(false);
                }

                if (tile.FindChild("Border") != null)
                {
                    GameObject border = tile.FindChild("Border").gameObject;
                    border.SetActive(true);
                }
            }
        }
    }

    public void SelectSameNumbers()
    {
        int x, y;
        Int32.TryParse(transform.name.Substring(0, 1), out x);
        Int32.TryParse(transform.name.Substring(2, 1), out y);
        gm.GetComponent<GameManager>().HighlightRowColumn(x, y);
    }


}
