/// <summary>
/// Four language codes, also used as the fact popup's button names.
/// </summary>
public enum Language
{
    en,
    de,
    fr,
    es
}
