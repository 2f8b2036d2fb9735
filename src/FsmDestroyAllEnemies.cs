/*
 * Destroys every active enemy character except the one whose GameObject is set in gameCharacter,
 * then finishes the state at once.
 */
using HutongGames.PlayMaker;

[ActionCategory( "Spawn Manager" )]
[Tooltip( "Kasuje wszystkich przeciwników oprócz podanego" )]
public class FsmDestroyAllEnemies : FsmStateAction
{
	[Tooltip( "Ten przeciwnik nie jest kasowany" )]
	public FsmGameObject gameCharacter;

	public override void Reset()
	{
		gameCharacter = null;
	}

	public override void OnEnter()
	{
		var exceptObj = gameCharacter.Value;
		var enemyCharacters = GameManager.GetActiveEnemyCharacters();
		for( var i = 0; i < enemyCharacters.Count; ++i )
		{
			// The comparison is by GameObject, so an enemy is kept only when its own object is
			// exactly the configured one.
			if( enemyCharacters[ i ].gameObject != exceptObj )
			{
				enemyCharacters[ i ].DestroyGameObject( immediate: false );
			}
		}

		Finish();
	}
}
