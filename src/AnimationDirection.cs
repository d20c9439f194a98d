/// <summary>
/// The side a view slides in from or out towards.
/// </summary>
public enum AnimationDirection
{
    left,
    right
}
