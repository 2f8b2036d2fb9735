/*
 * Gathers named string constants for input actions, such as navigation, paging, joining and analog
 * movement, into one class.
 */
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Every member is a const string, so C# copies each value into any code that uses it, and
	/// changed values need callers rebuilt.
	/// </summary>
	public class ButtonInputType
	{
		public const string Submit = "Submit";

		public const string Cancel = "Cancel";

		/// <summary>
		/// Values put spaces between words, unlike their member names.
		/// </summary>
		public const string MoveUp = "Move Up";

		public const string MoveDown = "Move Down";

		public const string MoveLeft = "Move Left";

		public const string MoveRight = "Move Right";

		public const string NextPage = "Next Page";

		public const string PreviousPage = "Previous Page";

		public const string Options = "Options";

		public const string Settings = "Settings";

		public const string Start = "Start";

		public const string Join = "Join";

		public const string Leave = "Leave";

		public const string SwitchNext = "Switch Next";

		public const string SwitchPrevious = "Switch Previous";

		public const string MoveAnalog = "Move Analog";

		public const string AttackAnalog = "Attack Analog";

		public const string PlayerInfo = "Player Info";
	}
}
