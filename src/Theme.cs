using System;
using UnityEngine;

/// <summary>
/// One colour theme of the board.
/// </summary>
[Serializable]
public class Theme
{
    public Color Background;
    public Color FillTile;
    public Color HighlightTile;
    public Color EmptyTile;
    public Color FontColor;
}
