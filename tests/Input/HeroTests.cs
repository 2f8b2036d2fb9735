/*
 * Plays a hero through a plugged pad and checks walking, jumping off an edge, and the dash's evade
 * and cooldown. It also checks that an animator holds its pose when stopped. Movement is read from
 * the rigidbody's velocity and position and from the hero's locomotion state, with timings taken
 * from the hero's own tuning fields.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class HeroTests : InputTest
{
    [Fact]
    public void ThePadStickWalksThePlayersHeroAndTheJumpButtonLiftsItOffAnEdge()
    {
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var pad = PlayOnPad(hero);
        // Player 0's gameplay input must drive this hero before the stick is read.
        Assert.Same(hero, Game.GetPlayerInput(0).gameInput.Player);

        // Full stick right is expected to bring velocity along z to at least 90% of the walk
        // maximum within 30 frames, with the hero still on the ground.
        pad.leftStick.x.SetValue(1f);
        Run(30);
        Assert.True(hero.IsLocomotionStateWalk());
        Assert.InRange(hero.RigBody.velocity.z, 0.9f * hero.WalkMovement.speedMax, hero.WalkMovement.speedMax);
        Assert.Equal(0f, hero.transform.position.y);

        // A jump from standing needs a ground probe's hit, which nothing gives here. Past an edge
        // (its height over the ground above its landing height) it takes one for its ghost-jump time.
        hero.LandHeight = 0f;
        // One frame with the zero landing height makes the hero airborne, which opens its
        // ghost-jump time for the press below.
        EngineLoop.Frame();
        Assert.True(hero.Air());
        pad.buttonSouth.SetValue(1f);
        Run(12);
        Assert.True(hero.transform.position.y > 1f);
    }

    [Fact]
    public void TheDashButtonEvadesTheHeroForTheEvadeTimeAndNotAgainUntilItsCooldownIsOver()
    {
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var pad = PlayOnPad(hero);

        // The trigger is the pad's Dash button. Two frames later the hero moves at exactly its
        // forward evade speed, then walks again, stopped, within Evade_Time plus 0.05 s.
        pad.rightTrigger.SetValue(1f);
        float start = Time.time;
        Run(2);
        Assert.False(hero.IsLocomotionStateWalk());
        Assert.Equal(hero.Evade_Speed_Forward, hero.RigBody.velocity.z);
        Assert.True(RunUntil(hero.IsLocomotionStateWalk, 60));
        Assert.InRange(Time.time - start, hero.Evade_Time, hero.Evade_Time + 0.05f);
        Assert.Equal(0f, hero.RigBody.velocity.z, 3);

        // Released and pressed again one frame later, the dash is still cooling down, so the hero
        // keeps walking. After 20 more frames a press evades again.
        pad.rightTrigger.SetValue(0f);
        EngineLoop.Frame();
        pad.rightTrigger.SetValue(1f);
        Run(2);
        Assert.True(hero.IsLocomotionStateWalk());

        pad.rightTrigger.SetValue(0f);
        Run(20);
        pad.rightTrigger.SetValue(1f);
        Run(2);
        Assert.False(hero.IsLocomotionStateWalk());
    }

    [Fact]
    public void StoppingAMoveAnimatorHoldsItsStateWhereItIs()
    {
        var body = new GameObject("Body");
        body.AddComponent<Animator>();
        var animator = body.AddComponent<CrossFadeAnimatorMove>();
        animator.InitAnimator(new RuntimeAnimatorController());
        // Thirty frames into Idle its normalized time is past zero; after Stop it must not change
        // over another thirty.
        animator.Play("Idle", 0, 0f);
        Run(30);

        animator.Stop();
        float stopped = animator.Anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
        Run(30);

        Assert.True(stopped > 0f);
        Assert.Equal(stopped, animator.Anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }
}
