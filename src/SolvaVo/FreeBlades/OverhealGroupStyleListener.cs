/*
 * Succeeds when a character collects an item carrying the buff in overhealBuffId while its HP
 * exactly equals its max HP.
 */
namespace SolvaVo.FreeBlades
{
    public class OverhealGroupStyleListener : GroupStyleListener
    {
        public override void OnCollect(GameCharacter gameCharacter, Collectable collectable)
        {
            int overhealBuffId = 149;
            if (collectable.buffComponent.GetBuffCached(overhealBuffId) != null && gameCharacter.GetHp() == gameCharacter.GetMaxHp())
            {
                Success();
            }
        }
    }
}
