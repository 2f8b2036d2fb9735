/*
 * Highlights the lore button matching loreId and forwards the same id to the network player with
 * FromServerOnly synchronization. SynchronizeOnEnter performs the same lookup and selection but
 * sends nothing, so calling it does not forward the id again.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory("Level Flow")]
[Tooltip("Podświetla lore button z danym lore Id")]
public class FsmSelectDynamicLoreButton : FsmStateAction
{
    [RequiredField]
    [Tooltip("id lore buttona")]
    public FsmString loreId;

    public override void OnEnter()
    {
        // An empty id or an unknown button ends the action with no selection and nothing sent over
        // the network.
        if ( string.IsNullOrEmpty( loreId.Value ) )
        {
            Finish();
            return;
        }

        var LoreButton = LoreButtonManager.GetButton( loreId.Value );
        if ( LoreButton == null )
        {
            Finish();
            return;
        }

        // Jak serwer - wybierz teraz - klientom każ po wejściu do tego stanu
        LoreButtonManager.SelectButton( LoreButton.button.gameObject );
        FreeBladesNetworkPlayer.FsmSelectDynamicLoreButton( SynchronizationType.FromServerOnly, loreId.Value );
        Finish();
    }

    public static void SynchronizeOnEnter( string loreId )
    {
        if ( string.IsNullOrEmpty( loreId ) )
        {
            return;
        }

        var LoreButton = LoreButtonManager.GetButton( loreId );
        if ( LoreButton == null )
        {
            return;
        }

        LoreButtonManager.SelectButton( LoreButton.button.gameObject );
    }
}
