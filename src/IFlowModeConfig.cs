/// <summary>
/// Marks the config assets of the game modes (story, lore, challenge, survival, time attack).
/// </summary>
public interface IFlowModeConfig
{
}
