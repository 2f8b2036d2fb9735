/*
 * Player character built on GameCharacter: static helpers map the four PlayerName values to slots,
 * a cyclic order and local party numbers, and the instance moves characters on and off screen when
 * switching. Showing is split into SwitchShowStart and SwitchShowEnd, hiding into SwitchHideStart
 * and SwitchHideEnd, and SwitchHideEnd parks the character far below the level at a per-name
 * depth. GetSwitchShowPosition picks a landing spot by raycasting for navmesh ground and, when the
 * target belongs to a different input, by probing capsule checks around it for a free spot. The
 * two switch cutscenes block most switch, HUD and position-sync checks while running. While
 * knocked down, an all-damage-resistance buff is held in BuffAllDamageResistance and removed once
 * knockdown ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XInput;

using Random = UnityEngine.Random;
using Mirror;

using MassNetworking = SolvaVo.Networking;
using MassVirtualCamera = SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades {

public class GamePlayer : GameCharacter {

    // Static values

    public enum PlayerName : int {
        /// <summary>
        /// The numeric values matter: they equal the slots from GetPlayerSlot, and
        /// GetSwitchHideDisablePosition multiplies (int)playerName by 10 to give each character its
        /// own parking depth.
        /// </summary>
        Tetsuo = 0,
        Aiko = 1,
        Bichiko = 2,
        Wilhelm = 3,
    }

    /// <summary>
    /// Identity of this character, used by FindPlayerByName, party lookups, GetPlayerPrefix and the
    /// hide parking depth.
    /// </summary>
    public PlayerName playerName;

    /// <summary>
    /// First-pass rays in GetNearestPointOnGround start 1.5 above the probe point and the fallback
    /// rays 300 above; with a 600 ray length they reach 598.5 and 300 below the point respectively.
    /// </summary>
    private const float SHOW_HEIGHT_MAX = 1.5f;
    private const float SHOW_HEIGHT_MAX_FALLBACK = 300f;
    private const float SHOW_HEIGHT_RAYCAST_DISTANCE = 600f;
    /// <summary>
    /// A raycast hit counts only if the navmesh lies within 1 unit of it; the squared threshold of
    /// about 0.01 means within about 0.1 units the hit is taken as it is.
    /// </summary>
    private const float NAV_MESH_SAMPLE_POSITION_RADIUS = 1.0f;
    private const float NAV_MESH_SAMPLE_POSITION_DISTANCE_FROM_TARGET_2 = 0.010000001f;
    /// <summary>
    /// Base depth for hidden characters: Tetsuo is parked at -200, Aiko -210, Bichiko -220, Wilhelm
    /// -230, and IsHidingOnScreen treats any y at or below -180 as hidden.
    /// </summary>
    public const float HIDE_POSITION_Y = -200f;

    /// <summary>
    /// X offsets tried in order by GetNearestPointOnGround, alternating outward from the point in
    /// 0.5 steps up to 5 either way, so nearer ground is found first.
    /// </summary>
    private static float[] NEAREST_POINT_DISTANCE = new float[] {
        0f, 0.5f, -0.5f,
        1f, -1f,
        1.5f, -1.5f,
        2f, -2f,
        2.5f, -2.5f,
        3f, -3f,
        3.5f, -3.5f,
        4f, -4f,
        4.5f, -4.5f,
        5f, -5f,
    };

    // Static methods

    public static PlayerName NextPlayerName(PlayerName playerName) {
        // Cycles Tetsuo, Aiko, Bichiko, Wilhelm and wraps back to Tetsuo; a value outside the four
        // named ones is returned unchanged.
        switch (playerName) {
        case PlayerName.Tetsuo:
            return PlayerName.Aiko;

        case PlayerName.Aiko:
            return PlayerName.Bichiko;

        case PlayerName.Bichiko:
            return PlayerName.Wilhelm;

        case PlayerName.Wilhelm:
            return PlayerName.Tetsuo;

        default:
            return playerName;
        }
    }

    public static PlayerName PreviousPlayerName(PlayerName playerName) {
        // Reverse of NextPlayerName, so Tetsuo wraps to Wilhelm; an unnamed value is returned
        // unchanged.
        switch (playerName) {
        case PlayerName.Tetsuo:
            return PlayerName.Wilhelm;

        case PlayerName.Aiko:
            return PlayerName.Tetsuo;

        case PlayerName.Bichiko:
            return PlayerName.Aiko;

        case PlayerName.Wilhelm:
            return PlayerName.Bichiko;

        default:
            return playerName;
        }
    }

    public static int GetPlayerSlot(PlayerName playerName) {
        // Returns -1 for an unnamed value so callers can tell it apart from the valid slots 0 to
        // 3.
        switch (playerName) {
        case PlayerName.Tetsuo:
            return 0;

        case PlayerName.Aiko:
            return 1;

        case PlayerName.Bichiko:
            return 2;

        case PlayerName.Wilhelm:
            return 3;

        default:
            return -1;
        }
    }

    public static PlayerName GetPlayerSlotName(int playerNameSlot) {
        // Inverse of GetPlayerSlot for 0 to 3; any other slot, including -1, falls back to Tetsuo
        // instead of failing.
        switch (playerNameSlot) {
        case 0:
            return PlayerName.Tetsuo;

        case 1:
            return PlayerName.Aiko;

        case 2:
            return PlayerName.Bichiko;

        case 3:
            return PlayerName.Wilhelm;

        default:
            return PlayerName.Tetsuo;
        }
    }

    public string GetPlayerPrefix() {
        // An unnamed value gives an empty prefix.
        switch (playerName) {
        case PlayerName.Tetsuo:
            return "Tetsuo";

        case PlayerName.Aiko:
            return "Aiko";

        case PlayerName.Bichiko:
            return "Bichiko";

        case PlayerName.Wilhelm:
            return "Wilhelm";

        default:
            return "";
        }
    }

    public static PlayerName GetPlayerName(GameCharacter gameCharacter) {
        // Null and non-player characters both yield Tetsuo, so the result alone cannot tell them
        // from a real Tetsuo.
        if (gameCharacter == null) {
            return PlayerName.Tetsuo;

        }

        GamePlayer gamePlayer = gameCharacter as GamePlayer;
        if (gamePlayer == null) {
            return PlayerName.Tetsuo;
        }

        return gamePlayer.playerName;
    }

    public static GamePlayer FindPlayerByName(PlayerName playerName) {
        // Linear search over the registered player characters; returns the first with this name,
        // or null when none matches.
        List<ITargetable> players = GameManager.GetPlayerCharacters();
        for (int i = 0; i < players.Count; i++) {
            GamePlayer player = players[i] as GamePlayer;
            if (player != null && player.playerName == playerName) {
                return player;
            }
        }

        return null;
    }

    public static int GetGamePlayerPartyNumber(ITargetable gameCharacter) {
        // Null and non-player characters give -1; otherwise the id comes from the local party by
        // the player's name.
        if (gameCharacter == null) {
            return -1;
        }

        GamePlayer gamePlayer = gameCharacter as GamePlayer;
        if (gamePlayer == null) {
            return -1;
        }

        return MassNetworking.MassPartyManager.GetLocalParty().GetActivePartyMemberId(gamePlayer.playerName);
    }

    public static ITargetable GetGamePlayerWithPartyNumber(int partyNumber) {
        // Negative numbers give null; otherwise the member's name is mapped back to a character
        // through FindPlayerByName, which can itself return null.
        if (partyNumber < 0) {
            return null;
        }

        return FindPlayerByName(MassNetworking.MassPartyManager.GetLocalParty().members[partyNumber].playerName);
    }

    // Start values

    [Tooltip("Collider kolidujący z bokami kamery")]
    public Collider CameraCollider;

    /// <summary>
    /// The revive trigger is switched by activating its GameObject, while CameraCollider is
    /// switched through the component's enabled flag.
    /// </summary>
    [Tooltip("Collider kolidujący trigger do revive")]
    public Collider ReviveCollider;

    /// <summary>
    /// While either switch cutscene runs, switching, hiding, HUD render and position sync checks
    /// below refuse.
    /// </summary>
    [Tooltip("Cutscenka dla switchShow")]
    public CutsceneBase switchShowCutscene;

    [Tooltip("Cutscenka dla switchHide")]
    public CutsceneBase switchHideCutscene;

    /// <summary>
    /// Value written into slot 0 of the resistance buff added while knocked down.
    /// </summary>
    [SerializeField]
    [Tooltip("All Damage Resistance for knockdown")]
    private float knockdownAllDamageResistance;
    /// <summary>
    /// Holds the buff added during knockdown; null means none is held, so OnUpdateStateMachine adds
    /// at most one. If AddBuffCached gives null, the add is tried again on the next update.
    /// </summary>
    private BuffElement BuffAllDamageResistance;

    // Public methods

    public bool CanStartSwitchGameCharacter() {
        // A dead character passes once CanBeSwitchControlled holds; a live one must also be
        // active, movable, not staggering, able to guard and outside both switch cutscenes.
        if (!this.CanBeSwitchControlled()) {
            return false;
        }

        if (!this.IsAlive()) {
            return true;
        }

        if (!this.IsActive()) {
            return false;
        }

        if (!this.CanBeMovedByController() || !this.CanBeSwitchControlled() || this.IsStaggerMove() || !this.CanStartAttackGuard()) {
            return false;
        }

        if (CutsceneBase.IsCutsceneRunning(switchShowCutscene) || CutsceneBase.IsCutsceneRunning(switchHideCutscene)) {
            return false;
        }

        return true;
    }

    public bool CanHideGameCharacterWithoutController() {
        // Same checks as for a live character in CanStartSwitchGameCharacter, except that a dead
        // character can never be hidden this way.
        if (!this.IsAlive()) {
            return false;
        }

        if (!this.IsActive()) {
            return false;
        }

        if (!this.CanBeMovedByController() || !this.CanBeSwitchControlled() || this.IsStaggerMove() || !this.CanStartAttackGuard()) {
            return false;
        }

        if (CutsceneBase.IsCutsceneRunning(switchShowCutscene) || CutsceneBase.IsCutsceneRunning(switchHideCutscene)) {
            return false;
        }

        return true;
    }

    public override bool CanShowHudRender() {
        // HUD render is allowed only for an inactive character and only while neither switch
        // cutscene runs.
        return !this.IsActive() && !CutsceneBase.IsCutsceneRunning(switchShowCutscene) && !CutsceneBase.IsCutsceneRunning(switchHideCutscene);
    }

    // MARK: SwitchCharacters Methods

    public static Vector3 GetGameplayCameraCenterPosition() {
        // Without a gameplay camera the world origin is returned.
        Camera mainCamera = MassVirtualCamera.MassVirtualCameraTarget.gameplayCamera;
        if (mainCamera != null) {
            Ray ray = mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            // Moves along the centre-view ray to the plane x = 0. With origin.x = 10 and
            // direction.x = -0.5, distanceToPlane = 20. If the ray runs parallel to that
            // plane, direction.x is 0 and distanceToPlane is infinite.
            float distanceToPlane = -ray.origin.x / ray.direction.x;
            return ray.origin + distanceToPlane * ray.direction;
        }

        return Vector3.zero;
    }

    public Vector3 GetSwitchShowPosition(GameObject target) {
        // With no target the search starts at the camera centre, otherwise at the target's
        // position; every path that does not return an offset spot ends with a ground snap.
        Vector3 position = Vector3.zero;
        if (target == null) {
            position = GetGameplayCameraCenterPosition();
        } else {
            position = target.transform.position;

            GamePlayer playerTarget = target.GetComponent<GamePlayer>();
            if (playerTarget != null) {
                GameInputManager.PlayerInput playerInputTarget = GameInputManager.GetPlayerInputForGameCharacter(playerTarget);
                GameInputManager.PlayerInput playerInput = GameInputManager.GetPlayerInputForGameCharacter(this);
                // The free-spot search runs only when both characters have player inputs that
                // differ, either through distinct non-null gameInput objects or through distinct
                // inputs whose types are both not None; characters sharing one input skip it.
                if (playerInputTarget != null && playerInput != null && ((playerInput.gameInput != null && playerInputTarget.gameInput != null && playerInputTarget.gameInput != playerInput.gameInput) || (playerInput != playerInputTarget && playerInput.type != GameInputManager.PlayerInputType.None && playerInputTarget.type != GameInputManager.PlayerInputType.None))) {
                    Vector3 hitPosition;
                    // Ground is searched on the CheckKnockdownGround mask; if none is found the
                    // capsule probe is skipped and the final snap below tries again.
                    if (GetNearestPointOnGround(position, out hitPosition, CheckKnockdownGround)) {
                        position = hitPosition;

                        // The capsule checks use the evade state's character-and-ground mask, not
                        // the ground mask used for the snap.
                        int layerMask = LocomotionStateEvade.LayerCharacterAndGroundCollision;

                        Vector3 capsuleCenter = CharacterColliderCenter;
                        float characterHeight = CharacterColliderHeight;
                        float characterRadius = CharacterColliderRadius;
                        CapsuleCollider characterCollider = CharacterCapsuleCollider;
                        int capsuleDirection = characterCollider.direction; // 0 = x, 1 = y, 2 = z

                        // Offset from the capsule centre to each end-sphere centre along its axis,
                        // clamped at 0 when the height is under twice the radius. Example: height
                        // 2, radius 0.5 gives 0.5, so the ends sit at centre minus and plus 0.5.
                        float distanceFromCenter = Mathf.Max(0, characterHeight * 0.5f - characterRadius);
                        Vector3 capsuleA = capsuleCenter;
                        Vector3 capsuleB = capsuleCenter;
                        if (capsuleDirection == 0) {
                            capsuleA.x -= distanceFromCenter;
                            capsuleB.x += distanceFromCenter;
                        } else if (capsuleDirection == 1) {
                            capsuleA.y -= distanceFromCenter;
                            capsuleB.y += distanceFromCenter;
                        } else {
                            capsuleA.z -= distanceFromCenter;
                            capsuleB.z += distanceFromCenter;
                        }

                        // The capsule is placed 2 units above the ground point and the check is
                        // given a downward velocity of 1.95, 0.05 less than that lift.
                        float throwOffset = 2f;
                        Vector3 showPosition = position + Vector3.up * throwOffset;
                        Vector3 throwVelocity = Vector3.down * (throwOffset - 0.05f);
                        Vector3 velocity = throwVelocity;

                        // A true result is treated as blocked; when the spot above the ground
                        // point is not blocked, the code falls through and keeps that point.
                        if (GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                            // Offsets are multiples of the capsule radius at 2.5, 3, 3.5, 4 and
                            // 4.5; at each distance eight directions are tried: forward,
                            // forward-right, forward-left, right, back-right, back, left,
                            // back-left. With radius 0.4 the first try is 1 unit forward.
                            float FORWARD_STEP = 2.5f;
                            float FORWARD_MAX = 4.5f;
                            float FORWARD_ITERATOR = 0.5f;
                            float forwardOffset = FORWARD_STEP;
                            while (forwardOffset <= FORWARD_MAX) {
                                velocity = throwVelocity + Vector3.forward * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    // Offsets follow world axes rather than the character's
                                    // facing, the capsule position passed to the check stays above
                                    // the original point, and the returned spot is not snapped to
                                    // ground again.
                                    return position + Vector3.forward * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.forward * (forwardOffset * characterRadius) + Vector3.right * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.forward * (forwardOffset * characterRadius) + Vector3.right * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.forward * (forwardOffset * characterRadius) + Vector3.left * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.forward * (forwardOffset * characterRadius) + Vector3.left * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.right * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.right * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.back * (forwardOffset * characterRadius) + Vector3.right * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.back * (forwardOffset * characterRadius) + Vector3.right * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.back * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.back * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.left * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.left * (forwardOffset * characterRadius);
                                }

                                velocity = throwVelocity + Vector3.back * (forwardOffset * characterRadius) + Vector3.left * (forwardOffset * characterRadius);
                                if (!GameManager.CheckCapsuleColliderWithDynamicObjects(characterCollider, capsuleA + showPosition, capsuleB + showPosition, characterRadius, velocity, layerMask)) {
                                    return position + Vector3.back * (forwardOffset * characterRadius) + Vector3.left * (forwardOffset * characterRadius);
                                }

                                forwardOffset = forwardOffset + FORWARD_ITERATOR;
                            }
                        }
                    }
                }
            }
        }

        // Reached when no offset was returned; snaps the current position to the nearest navmesh
        // ground, or keeps it when none is found.
        Vector3 hitPosition2;
        if (GetNearestPointOnGround(position, out hitPosition2, CheckKnockdownGround)) {
            position = hitPosition2;
            return position;
        }

        // the end of logic, use default target position
        return position;
    }

    /// <summary>
    /// Scans the x offsets in NEAREST_POINT_DISTANCE for a raycast hit on layerMask that lies on or
    /// near the navmesh, first from 1.5 above the position, then from 300 above. Returns false with
    /// hitPosition set to the input when nothing qualifies.
    /// </summary>
    public static bool GetNearestPointOnGround(Vector3 position, out Vector3 hitPosition, LayerMask layerMask) {
        for (int i = 0, n = NEAREST_POINT_DISTANCE.Length; i < n; ++i) {
            float distance = NEAREST_POINT_DISTANCE[i];
            Ray ray = new Ray(position + Vector3.right * distance + Vector3.up * SHOW_HEIGHT_MAX, Vector3.down);
            RaycastHit raycastHit = new RaycastHit();
            if (Physics.Raycast(ray, out raycastHit, SHOW_HEIGHT_RAYCAST_DISTANCE, layerMask, QueryTriggerInteraction.Ignore)) {
                hitPosition = raycastHit.point;
                NavMeshHit navMeshHit = new NavMeshHit();
                // A hit with no navmesh within 1 unit moves on to the next offset.
                if (NavMesh.SamplePosition(hitPosition, out navMeshHit, NAV_MESH_SAMPLE_POSITION_RADIUS, NavMesh.AllAreas)) {
                    float sqrDistance = (hitPosition - navMeshHit.position).sqrMagnitude;
                    // Within about 0.1 units the raycast point itself is returned; farther away
                    // the ray is cast again straight down from above the navmesh point, so the
                    // result lies on geometry over the navmesh. If that second ray misses, the
                    // next offset is tried.
                    if (sqrDistance < NAV_MESH_SAMPLE_POSITION_DISTANCE_FROM_TARGET_2) {
                        return true;

                    } else {
                        ray = new Ray(navMeshHit.position + Vector3.up * SHOW_HEIGHT_MAX, Vector3.down);
                        raycastHit = new RaycastHit();
                        if (Physics.Raycast(ray, out raycastHit, SHOW_HEIGHT_RAYCAST_DISTANCE, layerMask, QueryTriggerInteraction.Ignore)) {
                            hitPosition = raycastHit.point;
                            return true;
                        }
                    }
                }
            }
        }

        // Fallback
        for (int i = 0, n = NEAREST_POINT_DISTANCE.Length; i < n; ++i) {
            float distance = NEAREST_POINT_DISTANCE[i];
            // Same scan from 300 above, so it can also find ground well above the given position.
            Ray ray = new Ray(position + Vector3.right * distance + Vector3.up * SHOW_HEIGHT_MAX_FALLBACK, Vector3.down);
            RaycastHit raycastHit = new RaycastHit();
            if (Physics.Raycast(ray, out raycastHit, SHOW_HEIGHT_RAYCAST_DISTANCE, layerMask, QueryTriggerInteraction.Ignore)) {
                hitPosition = raycastHit.point;
                NavMeshHit navMeshHit = new NavMeshHit();
                if (NavMesh.SamplePosition(hitPosition, out navMeshHit, NAV_MESH_SAMPLE_POSITION_RADIUS, NavMesh.AllAreas)) {
                    float sqrDistance = (hitPosition - navMeshHit.position).sqrMagnitude;
                    if (sqrDistance < NAV_MESH_SAMPLE_POSITION_DISTANCE_FROM_TARGET_2) {
                        return true;

                    } else {
                        ray = new Ray(navMeshHit.position + Vector3.up * SHOW_HEIGHT_MAX_FALLBACK, Vector3.down);
                        raycastHit = new RaycastHit();
                        if (Physics.Raycast(ray, out raycastHit, SHOW_HEIGHT_RAYCAST_DISTANCE, layerMask, QueryTriggerInteraction.Ignore)) {
                            hitPosition = raycastHit.point;
                            return true;
                        }
                    }
                }
            }
        }

        // Earlier passes may have left hitPosition at a rejected raycast point, so it is reset to
        // the input here.
        hitPosition = position;
        return false;
    }

    public static Vector3 GetSwitchHidePosition(GameObject target) {
        // Returns a spot 8 units above the target, or above the camera centre without one; a y
        // below zero is raised to zero first, so y = -3 gives 8 and y = 2 gives 10.
        Vector3 ret;
        if (target == null) {
            ret = GetGameplayCameraCenterPosition();
        } else {
            ret = target.transform.position;

            // Tymczasowo, aby gracze nie stykali się wertalnie (pod kątem - stykali się tylko bokami)
            float offset = 0.02f;
            ret.z += UnityEngine.Random.Range(-offset, offset);
        }

        if (ret.y < 0f) {
            ret.y = 0f;
        }

        ret.y += 8f;

        return ret;
    }

    public static Vector3 GetSwitchHideDisablePosition(GameObject target, PlayerName playerName) {
        // Keeps x and z of the target or camera centre and replaces y with a per-character depth:
        // Bichiko, value 2, gets -200 - 20 = -220.
        Vector3 ret;
        if (target == null) {
            ret = GetGameplayCameraCenterPosition();
        } else {
            ret = target.transform.position;
        }

        ret.y = HIDE_POSITION_Y - 10 * (int)playerName;
        return ret;
    }

    public bool CanSwitchShowStart() {
        // Only an inactive character can be shown.
        return !this.IsActive();
    }

    // MARK: Shared player synchornization methods

    protected override void LocalActionLoadGame(bool restart) {
        // The checks stop work on a destroyed object; with Unity's overloaded equality, this ==
        // null is true once the object is destroyed. The character is then reactivated, removed
        // from the network, parked at (-100, 0, -1000) and reinitialised.
        if (isDestroyed || this == null || this.gameObject == null) {
            return;
        }

        MassUtils.SetActive(this.gameObject, true);
        FreeBladesNetworkPlayer.RemoveFromNetwork(this.gameObject);
        SetPositionImmediate(new Vector3(-100, 0, -1000));
        Initialize();
    }

    public override bool CanFixSynchronizePosition() {
        // Position fix-ups require the base condition and that neither switch cutscene runs.
        return base.CanFixSynchronizePosition() && CanHideAndShowOnScreen();
    }

    public override bool CanFixResetSynchronizePosition() {
        return base.CanFixResetSynchronizePosition() && CanHideAndShowOnScreen();
    }

    public override bool ShouldSendSynchronizePosition() {
        // Only an active character outside the switch cutscenes sends its position.
        return this.IsActive() && CanHideAndShowOnScreen();
    }

    public bool IsShowingOnScreen() {
        // True while active or during the show cutscene, but never during the hide cutscene.
        return (this.IsActive() || CutsceneBase.IsCutsceneRunning(switchShowCutscene)) && !CutsceneBase.IsCutsceneRunning(switchHideCutscene);
    }

    public bool IsHidingOnScreen() {
        // True while inactive, during the hide cutscene, or at y at or below -180, but never
        // during the show cutscene. An active character still at that depth with no cutscene
        // running counts as both showing and hiding.
        return (!this.IsActive() || CutsceneBase.IsCutsceneRunning(switchHideCutscene) || this.GetPosition().y <= HIDE_POSITION_Y + 20) && !CutsceneBase.IsCutsceneRunning(switchShowCutscene);
    }

    public bool CanHideAndShowOnScreen() {
        return !CutsceneBase.IsCutsceneRunning(switchShowCutscene) && !CutsceneBase.IsCutsceneRunning(switchHideCutscene);
    }

    // MARK: FreeBlades Player Methods

    protected override void LocalActionStartMenu() {
        // Deactivation and parking happen before the destroyed check; only hiding the GameObject
        // and removing it from the network are behind it.
        this.Deactivate();
        SetPositionImmediate(new Vector3(-100, 0, -1000));

        if (isDestroyed || this == null || this.gameObject == null) {
            return;
        }

        MassUtils.SetActive(this.gameObject, false);
        FreeBladesNetworkPlayer.RemoveFromNetwork(this.gameObject);
    }

    protected override void LocalActionLoadingStarted(bool restart) {
        // Loading start does the same work as a game load.
        LocalActionLoadGame(restart);
    }

    public override void DestroyGameObject(bool immediate) {
        // Asks for a network destroy, Local when offline and Server otherwise; when that call
        // returns false, the local removal and preload release run directly.
        if (!FreeBladesNetworkPlayer.NetworkDestroyGameObject(IsOffline() ? SynchronizationType.Local : SynchronizationType.Server, this.gameObject, immediate, false)) {
            this.SynchronizeDestroyGameObject(immediate);
        }
    }

    public override void SynchronizeDestroyGameObject(bool immediate) {
        if (isDestroyed || this == null || this.gameObject == null) {
            return;
        }

        // The character is removed first, then the object is released through the preload manager.
        RemoveCharacter();
        InitializerUtils.PreloadManagerRelease(this, this.gameObject, immediate);
    }

    public override bool FaceTarget(IWeaponHitboxOwner Target) {
        // Characters driven by a Network-type input never turn to face a target here and report
        // false.
        if (IsRemotePlayer(this)) {
            return false;
        }

        return base.FaceTarget(Target);
    }

     // MARK: SwitchCharacters Methods

    public void SwitchShowStart(bool immediate = false) {
        // The object is reactivated but the character is left logically inactive, with knockdown
        // physics and no camera collider, until SwitchShowEnd undoes these.
        MassUtils.SetActive(this.gameObject, true);
        this.RigBody.isKinematic = false;

        this.ResetActiveAttackTimer();
        this.ReEnable();
        this.Deactivate();
        this.SetKnockdownPhysics();
        this.DisableCameraCollider();

        // An immediate show only enables control; otherwise a fall state starts and the jump-down
        // animation plays.
        if (immediate) {
            this.EnableControl(false);
        } else {
            this.StartLocomotionStateFall(30);
            this.StartSwitchJumpDownAnimation();
        }

        this.ClearClothTransforms();

        // Weapon warp visibility follows whether a fight is on.
        if (GameManager.IsFighting()) {
            ShowWeaponWarp();
        } else {
            HideWeaponWarp();
        }
    }

    public void SwitchShowEnd(bool immediate = false) {
        // Reverses SwitchShowStart's knockdown physics and camera collider change, activates the
        // character and makes it hittable again.
        this.ResetKnockdownPhysics();
        this.EnableCameraCollider();
        this.Activate();
        this.EnableControl(false);
        this.IgnoreTakeHit = false;

        this.RigBody.isKinematic = false;
        this.UpdateHeight();
        this.SetRigidBodyVelocity(Vector3.zero);

        // An immediate show goes straight to walking; otherwise the character falls while still
        // above land height, or lands.
        if (immediate) {
            this.StartLocomotionStateWalk(-10);
        } else {
            if (this.IsOverLandHeight()) {
                this.StartLocomotionStateFall(0);
            } else {
                this.StartLocomotionStateLand();
            }
        }

        this.ClearClothTransforms();
    }

    public bool CanSwitchHideStart() {
        // Only a live, active character that is not getting up from knockdown can start hiding.
        return this.IsActive() && this.IsAlive() && !this.KnockdownGetUp();
    }

    public bool IsUsedByController() {
        return GameInputManager.IsUsedByController(this);
    }

    public void SwitchHideStart() {
        // The character turns inactive with knockdown physics and no camera collider while the
        // jump-up animation plays; SwitchHideEnd restores physics and collider.
        this.Deactivate();
        this.ResetActiveAttackTimer();
        this.SetKnockdownPhysics();
        this.DisableCameraCollider();
        this.StartLocomotionStateNone();
        this.StartSwitchJumpUpAnimation();
    }

    public void SwitchHideEnd() {
        // Makes the character ignore hits and kinematic with zero velocity, then moves it to its
        // per-name depth below the level, where IsHidingOnScreen counts it as hidden.
        this.IgnoreTakeHit = true;
        this.RigBody.isKinematic = true;
        this.SetRigidBodyVelocity(Vector3.zero);
        this.Deactivate();
        this.ResetKnockdownPhysics();
        this.EnableCameraCollider();
        this.StartLocomotionStateNone();
        this.StopSwitchJumpUpAnimation();
        this.SetPositionImmediate(GetSwitchHideDisablePosition(this.gameObject, this.playerName));
    }

    //MARK: Animations

    public static readonly int ANIMATION_SWITCH_JUMP_UP_START_HASH = GameCharacter.GetAnimatorAnimationNameHash("jump_up_hide");
    public static readonly int ANIMATION_SWITCH_JUMP_UP_STOP_HASH = GameCharacter.GetAnimatorAnimationNameHash("jump_fly_down_hide");
    public static readonly int ANIMATION_SWITCH_JUMP_DOWN_START_HASH = GameCharacter.GetAnimatorAnimationNameHash("jump_fly_down_show");

    /// <summary>
    /// String forms of the names hashed above; each pair must stay equal for a hash and its string
    /// to name the same animation.
    /// </summary>
    public const string ANIMATION_SWITCH_JUMP_UP_START = "jump_up_hide";
    public const string ANIMATION_SWITCH_JUMP_UP_STOP = "jump_fly_down_hide";
    public const string ANIMATION_SWITCH_JUMP_DOWN_START = "jump_fly_down_show";

    public void StartSwitchJumpUpAnimation() {
        // Only the jump-up start uses the ToJumpCrossfade blend; the other two calls pass no
        // crossfade.
        this.StartAnimation(ANIMATION_SWITCH_JUMP_UP_START_HASH, ToJumpCrossfade);
    }

    public void StopSwitchJumpUpAnimation() {
        this.StartAnimation(ANIMATION_SWITCH_JUMP_UP_STOP_HASH);
    }

    public void StartSwitchJumpDownAnimation() {
        this.StartAnimation(ANIMATION_SWITCH_JUMP_DOWN_START_HASH);
    }

    // MARK: Colliders Methods

    public void EnableCameraCollider() {
        // Each of the four collider methods does nothing when its field is null.
        if (this.CameraCollider != null) {
            this.CameraCollider.enabled = true;
        }
    }

    public void DisableCameraCollider() {
        if (this.CameraCollider != null) {
            this.CameraCollider.enabled = false;
        }
    }

    public void EnableReviveCollider() {
        if (this.ReviveCollider != null) {
            MassUtils.SetActive(this.ReviveCollider.gameObject, true);
        }
    }

    public void DisableReviveCollider() {
        if (this.ReviveCollider != null) {
            MassUtils.SetActive(this.ReviveCollider.gameObject, false);
        }
    }

    // MARK: Override Player Methods

    public override void ResetPlayer() {
        // isLastHitAvailable is set before the base reset and the colliders after it, so they end
        // with the camera collider on and the revive trigger off.
        this.isLastHitAvailable = true;
        base.ResetPlayer();
        this.EnableCameraCollider();
        this.DisableReviveCollider();
    }

    public override void ResetPlayerParameters() {
        // Same ordering as ResetPlayer.
        this.isLastHitAvailable = true;
        base.ResetPlayerParameters();
        this.EnableCameraCollider();
        this.DisableReviveCollider();
    }

    protected override void StartStateMachine() {
        // Weapon warp starts hidden whenever the state machine starts.
        base.StartStateMachine();
        HideWeaponWarp();
    }

    // MARK: Initialize

    public override void InitWeaponStateActive() {
        // Each call replaces the active weapon state with a new one owned by this player.
        weaponStateActive = new WeaponStateActive();
        weaponStateActive.Owner = this;
    }

    protected override void InitBasicStates() {
        // Clears current and previous basic states before registering the four this player uses;
        // its death state is the no-cut one.
        this.basicState = null;
        this.previousBasicState = null;

        this.InitBasicStateSpawn();
        this.InitBasicStateRun();
        this.InitBasicStateDeathNoCut();
        this.InitBasicStateNone();
    }

    // MARK: OnUpdate

    protected override void OnUpdateStateMachine(float time) {
        // The field check makes entering knockdown add the buff once and leaving knockdown remove
        // it once, rather than acting on every update.
        base.OnUpdateStateMachine(time);

        if (Knockdown()) {
            if (BuffAllDamageResistance == null) 
                AddAllDamageResistance();
        }
        else {
            if (BuffAllDamageResistance != null) 
                RemoveAllDamageResistance();
        }
    }

    private void AddAllDamageResistance() {
        // When AddBuffCached gives null, nothing is started and the field stays null.
        BuffAllDamageResistance = buffComponent.AddBuffCached(BuffType.AllDamageResistance);

        if (BuffAllDamageResistance != null) {
            BuffAllDamageResistance.f[1] = 0f;
            BuffAllDamageResistance.f[0] = knockdownAllDamageResistance;
            BuffAllDamageResistance.SetTimer(0f);
            BuffAllDamageResistance.DoStart(this);
        }
    }

    private void RemoveAllDamageResistance() {
        if (BuffAllDamageResistance != null) {
            // Removal is skipped if buffComponent is null, but the field is cleared either way.
            buffComponent?.RemoveBuff(BuffAllDamageResistance);
            BuffAllDamageResistance = null;
        }
    }

    public override void StartStateDead() {
        // ResetPlayer and ResetPlayerParameters turn these back, re-enabling the camera collider
        // and hiding the revive trigger.
        base.StartStateDead();
        this.DisableCameraCollider();
        EnableReviveCollider();
    }

    // MARK: Public methods

    public override bool CanTalkWithPriority(TalkPriority talkPriority) {
        // With tutorial skins on, Bichiko and Wilhelm may talk only at Normal or Interrupt
        // priority; all other cases use the base rule.
        if (IsTutorialSkins(playerName)) {
            return (talkPriority == TalkPriority.Normal) || (talkPriority == TalkPriority.Interrupt);
        } else {
            return base.CanTalkWithPriority(talkPriority);
        }
    }

    public static bool IsTutorialSkins(PlayerName playerName) {
        // Tetsuo and Aiko always give false, whatever the tutorial skin setting.
        if (playerName == PlayerName.Bichiko || playerName == PlayerName.Wilhelm) {
            return GameConfig.IsTutorialSkins();
        }
        return false;
    }

    /// <summary>
    /// Makes the gameCharacter can be controlled with GameInputManager.PlayerInput class instance with type GameInputManager.PlayerInputType.Network
    /// </summary>
    /// <param name="gameCharacter"></param>
    /// <returns></returns>
    public static bool IsRemotePlayer(GameCharacter gameCharacter) {
        // A character with no input entry counts as not remote.
        GameInputManager.PlayerInput playerInput = GameInputManager.GetPlayerInputForGameCharacter(gameCharacter);
        if (playerInput != null && playerInput.type == GameInputManager.PlayerInputType.Network) {
            return true;
        }

        return false;
    }
}

/// <summary>
/// Adds no members to ArcTargetableCommitmentBuffer.
/// </summary>
public class GamePlayerCommitmentBuffer : ArcTargetableCommitmentBuffer {
}

}
