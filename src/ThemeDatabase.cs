/// <summary>
/// The colour themes, picked by PlayerPrefs "Colour Theme".
/// </summary>
public class ThemeDatabase : ScriptableObjectDatabase<Theme>
{
}
