/*
 * Pressing a board cell clears existing selections and effects through GameManager, shows this
 * cell's glow drawn above other sprites, and highlights its row and column.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Highlight : MonoBehaviour, IPointerDownHandler
{
    Transform gm;
    Transform highlight;
    Transform background;
    bool enter;
        
    public void OnPointerDown(PointerEventData eventData)
    {

        gm.GetComponent<GameManager>().UnSelectAll();
        gm.GetComponent<GameManager>().DisableEffect();
        highlight.gameObject.SetActive(true);
        highlight.GetComponent<ParticleSystemRenderer>().sortingOrder += 5;
        background.GetComponent<SpriteRenderer>().sortingOrder += 5;

        int x, y;
        // The name is read as digit, separator, digit: a cell named 4,7 yields x 4 and y 7.
        Int32.TryParse(transform.name.Substring(0, 1), out x);
        Int32.TryParse(transform.name.Substring(2, 1), out y);
        gm.GetComponent<GameManager>().HighlightRowColumn(x, y);
    }
   
    void Start()
    {
        highlight = transform.Find("GlowFX");
        gm = GameObject.Find("GameManager").transform;
        background = transform.GetChild(0);
    }


}
