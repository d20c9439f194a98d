/// <summary>
/// The three explorer kinds; each gets a prefab and a selector alien.
/// </summary>
public enum AlienType
{
    Astro,
    Octo,
    Hulk
}
