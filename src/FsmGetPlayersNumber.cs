/*
 * Writes the number of controlled players from GameManager into playersNumber, counting only
 * living players when onlyAlive is set, and finishes at once.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Spawn Manager" )]
[Tooltip( "Ustawia dla zmiennej ile jest graczy" )]
public class FsmGetPlayersNumber : FsmStateActionWithComment
{
	[RequiredField]
	[UIHint( UIHint.Variable )]
	[Tooltip( "zwraca ailość graczy" )]
	public FsmInt playersNumber;

	[Tooltip( "Get only alive." )]
	public bool onlyAlive;

	public override void Reset()
	{
		onlyAlive = false;
	}

	public override void OnEnter()
	{
		playersNumber.Value = GameManager.GetControlledPlayersNumber( onlyAlive: onlyAlive );
		Finish();
	}
}
