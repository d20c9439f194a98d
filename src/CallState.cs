/// <summary>
/// When UIMomentaryButton calls its press method. Only whilePressed calls it, every frame while held.
/// </summary>
public enum CallState
{
    whilePressed
}
