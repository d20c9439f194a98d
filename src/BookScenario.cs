/// <summary>
/// Scenario of a book page; Scenes maps each page to one.
/// </summary>
public enum BookScenario
{
    Water,
    Space,
    Loader,
    Jungle
}
