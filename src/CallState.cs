/// <summary>
/// When UIMomentaryButton calls its press method: whilePressed, every frame while held.
/// </summary>
public enum CallState
{
    whilePressed
}
