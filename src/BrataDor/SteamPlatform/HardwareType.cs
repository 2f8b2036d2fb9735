/*
 * Names two kinds of Steam hardware: Steam and Steam Deck.
 */
namespace BrataDor.SteamPlatform
{
    public enum HardwareType
    {
        Steam,
        SteamDeck,
    }
}
