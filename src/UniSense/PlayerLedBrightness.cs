/*
 * Player LED brightness levels; High is the zero value and so the default.
 */
namespace UniSense
{
	public enum PlayerLedBrightness
	{
		High,
		Medium,
		Low,
	}
}
