/*
 * Same single-clip player, driven by unscaled game time so Time.timeScale does not affect it.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using UnityEngine.Animations;
    using UnityEngine.Playables;

    public class SingleClipAnimatorUnscaled : SingleClipAnimator
    {
        protected override DirectorUpdateMode directorUpdateMode => DirectorUpdateMode.UnscaledGameTime;
    }
}
