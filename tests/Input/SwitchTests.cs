/*
 * Exercises hero switching through GameInputManager. It covers a slot button moving the player
 * onto another hero, a request for a hero that another player holds, which times out unless that
 * player asks back, and requests for dead heroes. Heroes are made first so they can be handed to
 * the level as its slots, in order.
 */
using System;
using System.Collections.Generic;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using Xunit;

public class SwitchTests : InputTest
{
    [Fact]
    public void TheSwitchButtonMovesThePlayerToTheHeroInThatSlot()
    {
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, new Vector3(0f, 0f, 2f));
        var pad = PlayOnPad(tetsuo, aiko);
        var player = Game.GetPlayerInput(0);
        Assert.Same(tetsuo, player.controlledCharacter);
        var switched = new List<GameCharacter>();
        Action<GameInputManager.PlayerInput> onSwitch = p => switched.Add(p.controlledCharacter);
        GameInputManager.RegisterEventSwitchPlayer(onSwitch);

        // D-pad right is bound to Switch 2 in the pad layout, which is the hero in slot 1. After
        // two frames the switch event has fired once and the party member's name follows the hero.
        // Slot lookups then find the player on slot 1 and nobody on slot 0.
        pad.dpad.right.SetValue(1f);
        Run(2);
        Assert.Equal(new GameCharacter[] { aiko }, switched);
        Assert.Same(aiko, player.controlledCharacter);
        Assert.Same(aiko, player.gameInput.Player);
        Assert.Equal(GamePlayer.PlayerName.Aiko, MassPartyManager.GetLocalParty().members[0].playerName);
        Assert.Same(player, GameInputManager.GetPlayerInputForGameCharacter(1));
        Assert.Null(GameInputManager.GetPlayerInputForGameCharacter(0));
    }

    [Fact]
    public void AnAskForATakenHeroRunsOutUnlessItsPlayerAsksBackThenTheySwap()
    {
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, new Vector3(0f, 0f, 2f));
        BuildLevel(tetsuo, aiko);
        MassPartyManager.CreateLocalParty(0);
        // A second local member joins from controller 1 and takes the second hero.
        MassPartyManager.AddLocalPartyMemberFromController(1, false);
        Run(1);
        var first = Game.GetPlayerInput(0);
        var second = Game.GetPlayerInput(1);
        Assert.Same(tetsuo, first.controlledCharacter);
        Assert.Same(aiko, second.controlledCharacter);
        var requests = new List<GameInputManager.SwitchRequestState>();
        Action<GameInputManager.SwitchRequestState, GameInputManager.PlayerInput> onRequest = (state, p) => requests.Add(state);
        GameInputManager.RegisterEventSwitchRequest(onRequest);

        float asked = Time.time;
        // Asking for a held hero only sets requestId to 1 and raises START. The request is
        // expected to clear about 3 seconds of game time later, which raises STOP.
        GameInputManager.ChangeGameCharacterToSlot(0, 1, true);
        Assert.Same(tetsuo, first.controlledCharacter);
        Assert.Equal(1, first.requestId);
        Assert.True(RunUntil(() => first.requestId < 0, 240));
        Assert.InRange(Time.time - asked, 2.9f, 3.2f);

        // Once player 1 asks for slot 0 while player 0's request is open, the heroes swap at once.
        // The request then clears with a second START and STOP pair.
        GameInputManager.ChangeGameCharacterToSlot(0, 1, true);
        GameInputManager.ChangeGameCharacterToSlot(1, 0, true);
        Assert.Same(aiko, first.controlledCharacter);
        Assert.Same(tetsuo, second.controlledCharacter);
        Assert.Equal(-1, first.requestId);
        Assert.Equal(new[] { GameInputManager.SwitchRequestState.START, GameInputManager.SwitchRequestState.STOP, GameInputManager.SwitchRequestState.START, GameInputManager.SwitchRequestState.STOP }, requests);
    }

    [Fact]
    public void AskingForADeadHeroGivesTheNextFreeLivingOneAndNothingWhenNoneIsLeft()
    {
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, new Vector3(0f, 0f, 2f));
        var bichiko = Level.Hero(GamePlayer.PlayerName.Bichiko, new Vector3(0f, 0f, 4f));
        BuildLevel(tetsuo, aiko, bichiko);
        MassPartyManager.CreateLocalParty(0);
        Run(1);
        var player = Game.GetPlayerInput(0);
        aiko.SynchronizeHp(0f);
        Run(1);

        // With the second hero dead, asking for slot 1 gives the third hero, the next free living
        // one. Once the first hero is also dead, asking for slot 0 leaves the player on the third
        // hero.
        GameInputManager.ChangeGameCharacterToSlot(0, 1, true);
        Assert.Same(bichiko, player.controlledCharacter);

        tetsuo.SynchronizeHp(0f);
        Run(1);
        GameInputManager.ChangeGameCharacterToSlot(0, 0, true);
        Assert.Same(bichiko, player.controlledCharacter);
    }
}
