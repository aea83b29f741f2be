/// <summary>
/// A cell on the 9×9 board. A new Coord points at no cell (-1, -1).
/// </summary>
public class Coord
{
    public int x = -1;
    public int y = -1;

    public bool IsValid()
    {
        return x >= 0 && x < 9 && y >= 0 && y < 9;
    }
}
