/*
 * Slices a character or hazard into pieces when it is struck and manages those pieces until they
 * are released. Cut or PerformCutsceneCut builds a local cut plane with PlaneFromHitbox, marks the
 * component killed and starts CutSkin. At end of frame CutSkin prepares one mesh per skin and
 * queues the component and plane with SkinCut_Mesh.AddToBuffor. CreateObjects reads the shared
 * static results in SkinCut_Mesh (ModelPeaces, Stay_ and Cutoff_PostProcessedData): where it can,
 * it reuses pooled animated prefabs through AssignStay and AssignCutoff, and otherwise it builds
 * static physics objects. RemoveCurrentSkinCut, ResetSkinCut and SynchronizeDestroyGameObject
 * return or release a component, and InitLayers must run before any piece is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FX;
using SolvaVo.FreeBlades;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

[UnityEngine.PreferBinarySerialization]
public class SkinCut : MonoBehaviour, SolvaVo.FreeBlades.IInitializer
{
	/// <summary>
	/// Plays the effect for every client through the network player, tagged as coming from the
	/// local player.
	/// </summary>
	public void RunFxAction(FXManager.FxTypes FxType, int id, Vector3 pos, Quaternion rot)
	{
		FreeBladesNetworkPlayer.FXManagerPlayParticleGlobal(SynchronizationType.FromLocalPlayer, FxType, id, pos, rot);
	}

	/// <summary>
	/// Projects a world hit point onto the hitbox. sideBlend is the smaller angle between the
	/// hitbox forward and ±world Z, divided by 90, so it lies in [0,1]. It is then remapped so 45°
	/// or less gives 0 and 90° gives 1; for example, 67.5° gives 0.75, and (0.75-0.5)/0.5 = 0.5. At
	/// 0 the result lies along the hitbox forward, moved by the Z gap and signed by forward.z. At 1
	/// the result is the world point lifted to the hitbox height.
	/// </summary>
	public static Vector3 GetHitboxHitPoint(WeaponHitbox WeaponHitBox, Vector3 WorldPosition)
	{
		float zGap = WorldPosition.z - WeaponHitBox.transform.position.z;
		int forwardSignZ = (WeaponHitBox.gameObject.transform.forward.z > 0f) ? 1 : -1;
		float sideBlend = Mathf.Min(Vector3.Angle(WeaponHitBox.gameObject.transform.forward, Vector3.back), Vector3.Angle(WeaponHitBox.gameObject.transform.forward, Vector3.forward)) / 90f;
		sideBlend = Mathf.Clamp01(sideBlend - 0.5f) / 0.5f;
		return Vector3.Lerp(WeaponHitBox.gameObject.transform.position + WeaponHitBox.gameObject.transform.forward * zGap * forwardSignZ, WorldPosition + Vector3.up * (WeaponHitBox.transform.position.y - WorldPosition.y), sideBlend);
	}

	/// <summary>
	/// True when cutting is turned off on this component or blood is turned off in the gameplay
	/// settings.
	/// </summary>
	private bool IgnoreCuttingInstance()
	{
		return this.IgnoreCutting || !Settings.Values.Gameplay_Blood;
	}

	private bool AllowKillWithoutCutInstance()
	{
		return this.AllowKillWithoutCut;
	}

	/// <summary>
	/// Entry point for a gameplay hit. When cutting is ignored, the target may still be killed with
	/// no cut. A repeat of the same hit count is dropped, so one swing reported several times cuts
	/// only once.
	/// </summary>
	public void Cut(Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir)
	{
		if (this.IgnoreCuttingInstance())
		{
			if (this.AllowKillWithoutCutInstance())
			{
				this.Kill(true, true);
			}
			return;
		}
		if (this.LastHitId == cutHitCount)
		{
			return;
		}
		// The cut plane is held in this transform's local space, so the direction and the point
		// are converted before the plane is built.
		Vector3 a = base.transform.InverseTransformDirection(cutUp);
		Vector3 position = base.transform.InverseTransformPoint(cutPosition);
		// PlaneFromHitbox runs first on every call because it sets CutPlane. Its result only
		// counts when no earlier cut has happened, so only the first cut can split the body in
		// half.
		this.CutInHalf = (this.PlaneFromHitbox(position, a, true) && this.CutCount == 0);
		this.LastHitId = cutHitCount;
		this.IsPositive = cutPositiveDir;
		this.CutDirection = cutForward;
		// Kill returns early once Instanced is set, so on later cuts this adds no second dissolve
		// or death sound.
		this.Kill(false, true);
		base.StartCoroutine(this.CutSkin());
	}

	/// <summary>
	/// Works like Cut, except the plane is never swapped for the centre half-cut plane. The caller
	/// chooses the half cut directly and chooses whether a dissolve is added.
	/// </summary>
	public void PerformCutsceneCut(Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir, bool CutByBindpose, bool dissolve)
	{
		if (this.IgnoreCuttingInstance())
		{
			if (this.AllowKillWithoutCutInstance())
			{
				this.Kill(true, true);
			}
			return;
		}
		if (this.LastHitId == cutHitCount)
		{
			return;
		}
		Vector3 a = base.transform.InverseTransformDirection(cutUp);
		Vector3 position = base.transform.InverseTransformPoint(cutPosition);
		this.PlaneFromHitbox(position, a, false);
		this.CutInHalf = CutByBindpose;
		this.LastHitId = cutHitCount;
		this.IsPositive = cutPositiveDir;
		this.CutDirection = cutForward;
		this.Kill(false, dissolve);
		base.StartCoroutine(this.CutSkin());
	}

	public void SkinDestroyed()
	{
		this.RemoveCurrentSkinCut();
	}

	/// <summary>
	/// Only static pieces (Animated false) play the meat-hit sound when they collide.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		if (!this.Animated)
		{
			this.MeatHitSfx.Play(base.transform, this.CharacterFx);
		}
	}

	/// <summary>
	/// Hooks the load-game and loading-started events so any live cut is removed when a load
	/// begins. CreateObjects calls this for each static piece it spawns, and OnDestroy unhooks it
	/// for non-animated components.
	/// </summary>
	public void RegisterActionLoadGame()
	{
		GameFlowFsm.RegisterActionLoadGame(new Action<bool>(this.ActionLoadGame));
		GameFlowFsm.RegisterActionLoadingStarted(new Action(this.ActionLoadingStarted));
	}

	public void ActionLoadGame(bool on)
	{
		this.RemoveCurrentSkinCut();
	}

	public void ActionLoadingStarted()
	{
		this.RemoveCurrentSkinCut();
	}

	/// <summary>
	/// Makes this component the part that stays in place, using the shared SkinCut_Mesh results.
	/// Cut state is copied from Source, which may be this same object when the cut is applied in
	/// place.
	/// </summary>
	private void AssignStay(SkinCut Source)
	{
		this.DissolveInstanceId = Source.LastDissolveId;
		this.LastDissolveId = Source.LastDissolveId;
		this.Instanced = true;
		this.CutCount = Source.CutCount;
		this.LastHitId = Source.LastHitId;
		this.CopyInfo(Source.SkinCutInfo, this.SkinCutInfo);
		this.IsPositive = Source.IsPositive;
		this.LegsCut = Source.LegsCut;
		this.HeadCut = Source.HeadCut;
		this.HalfCut = Source.HalfCut;
		this.IsLeftCut = Source.IsLeftCut;
		this.IsRightCut = Source.IsRightCut;
		this.CutDirection = Source.CutDirection;
		// When the cut stays on the source itself, its full renderer, cloth and blendshapes are
		// swapped for the cut skins.
		if (this.AssignStayHere)
		{
			Source.ForceCuttingParts();
		}
		// A negative dissolve id means no dissolve is running, and the skins keep their own
		// materials.
		Material[] dissolveMaterials = null;
		if (this.DissolveInstanceId >= 0)
		{
			dissolveMaterials = DissolveManager.GetDissolveMats(this.DissolveInstanceId);
		}
		this.SkinsCount = this.Skins.Length;
		// Connections must hold one entry per skin because it is indexed by skin index below.
		if (this.Connections.Length != this.SkinsCount)
		{
			this.Connections = new SkinCut.Connection[this.SkinsCount];
		}
		for (int i = 0; i < this.SkinsCount; i++)
		{
			if (this.Skins[i] && dissolveMaterials != null)
			{
				this.Skins[i].sharedMaterials = dissolveMaterials;
			}
			// A skin is shown only if its index is in the first stay group, it has geometry on the
			// up side, and its stay half is not empty. Every other skin is hidden.
			if (!SkinCut_Mesh.Stay_PostProcessedData[0].m_id.Contains(i) || SkinCut_Mesh.ModelPeaces[i].Empty || !SkinCut_Mesh.ModelPeaces[i].HasSideUp || SkinCut_Mesh.ModelPeaces[i].StayEmpty)
			{
				if (this.Skins[i])
				{
					this.Skins[i].gameObject.SetActive(false);
				}
			}
			else
			{
				// The bindposes are written on the shared stay mesh, so every renderer using that
				// mesh sees the source's new bind pose.
				SkinCut_Mesh.ModelPeaces[i].MeshStay.bindposes = Source.NewBindposeArray;
				this.Skins[i].sharedMesh = SkinCut_Mesh.ModelPeaces[i].MeshStay;
				SkinCut_Mesh.ModelPeaces[i].MeshStayUsed = true;
				this.Skins[i].gameObject.SetActive(true);
				// The cut colliders are enabled again for each visible skin, and once more after
				// the loop.
				for (int j = 0; j < this.CutCollider.Length; j++)
				{
					if (this.CutCollider[j] != null)
					{
						this.CutCollider[j].enabled = true;
						var gameObject = this.CutCollider[j].gameObject;
						if (gameObject != null)
						{
							gameObject.SetActive(true);
						}
					}
				}
				this.Connections[i] = new SkinCut.Connection();
				this.Connections[i].ConnectionVertexes = SkinCut_Mesh.NewConnections_Stay[i].NewConnectionVerts.ToArray();
				Transform[] array = null;
				// Bones are fetched only when this piece has blood decals, and the loop below
				// reads them only in that case.
				if (SkinCut_Mesh.ModelPeaces[i].Stay.Bloods.Count > 0)
				{
					array = this.Skins[i].bones;
				}
				foreach (SkinCut_Mesh.Blood blood in SkinCut_Mesh.ModelPeaces[i].Stay.Bloods)
				{
					FXManager.AddBloodInstanceStatic(this.SkinCutInfo.CutBloodId, base.transform, array[blood.bone], Source.NewBindposeArray[blood.bone], blood.Position, blood.Rotation, blood.Size);
				}
			}
		}
		// This branch runs only when the stay part is a separate pooled object. It takes over the
		// source's pose and then removes the source.
		if (!Source.AssignStayHere)
		{
			this.tr.position = Source.tr.position;
			this.tr.rotation = Source.tr.rotation;
			// isHead is true when the first stay group contains mesh index 4 or 5.
			bool isHead = SkinCut_Mesh.Stay_PostProcessedData[0].m_id.Contains(4) || SkinCut_Mesh.Stay_PostProcessedData[0].m_id.Contains(5);
			// On the first cut the animation state is copied from the living character, starting
			// at time 0. Later cuts copy it from the source's piece.
			if (this.CutCount <= 1 && Source.Character != null)
			{
				this.Piece.SetLayerAnimationWeight(1, 0f);
				this.Piece.Anim.Play(Source.Character.CrossFadeAnimator.GetCurrentAnimationStateInfo(0).shortNameHash, 0, 0f);
				this.IsStayUp = SkinCut_Mesh.Stay_PostProcessedData[0].m_id.Contains(3);
				this.Piece.SynchPiece(Source.Character, isHead, this.IsPositive, true);
				this.Piece.SynchKnockdown(!this.IsStayUp, this.IsPositive);
			}
			else
			{
				this.Piece.SetLayerAnimationWeight(1, 0f);
				this.Piece.Anim.Play(this.Piece.Anim.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);
				this.Piece.ForceSynchPiece(Source.Piece, isHead, this.IsPositive, true);
			}
			// KnockdownForce is stored on the source. In CreateObjects the source is the caller,
			// whose AddForceToPieace then pushes the static pieces this way. The sign follows
			// ForcePositive, and ForceUp is added on top.
			Source.KnockdownForce = this.Piece.transform.forward * (this.Piece.Force * ((!this.Piece.ForcePositive) ? -1f : 1f)) + Vector3.up * this.Piece.ForceUp;
			// This resets the source's cut flags and dissolve id, so CreateObjects saves both
			// before calling here.
			Source.RemoveCurrentSkinCut();
			if (this.CutCount <= 1)
			{
				if (this.HalfCut && !this.Piece.Knockdown())
				{
					this.Piece.SetKnockdownAnim((!this.IsLeftCut) ? 1 : -1);
				}
				// Legs fall away only when the data allows it and the side flag agrees with the
				// facing. That means IsPositive with forward.z below 0, or not IsPositive with
				// forward.z at 0 or above.
				if (this.SkinCutInfo.Data.AllowLegsCutOff && this.LegsCut && ((!this.IsPositive && base.transform.forward.z >= 0f) || (this.IsPositive && base.transform.forward.z < 0f)))
				{
					if (!this.Piece.Knockdown())
					{
						this.Piece.StartKnockdown(this.IsPositive);
					}
					this.Piece.StartLegsCutoff();
				}
			}
		}
		if (this.CutCollider != null)
		{
			for (int k = 0; k < this.CutCollider.Length; k++)
			{
				if (this.CutCollider[k] != null)
				{
					this.CutCollider[k].enabled = true;
					var gameObject = this.CutCollider[k].gameObject;
					if (gameObject != null)
					{
						gameObject.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets up a pooled animated prefab as the falling half. The flags arrive as arguments because
	/// the caller's own flags may already have been reset by AssignStay. NewSkinCut.Skins must hold
	/// at least SkinsCount entries.
	/// </summary>
	private void AssignCutoff(SkinCut NewSkinCut, int LastDissolveId, bool LegsCut, bool HeadCut, bool HalfCut, bool IsLeftCut, bool IsRightCut)
	{
		NewSkinCut.DissolveInstanceId = LastDissolveId;
		NewSkinCut.LastDissolveId = LastDissolveId;
		NewSkinCut.Instanced = true;
		NewSkinCut.CutCount = this.CutCount;
		NewSkinCut.LastHitId = this.LastHitId;
		NewSkinCut.IsPositive = this.IsPositive;
		NewSkinCut.LegsCut = LegsCut;
		NewSkinCut.HeadCut = HeadCut;
		NewSkinCut.HalfCut = HalfCut;
		NewSkinCut.IsLeftCut = IsLeftCut;
		NewSkinCut.IsRightCut = IsRightCut;
		NewSkinCut.CutDirection = this.CutDirection;
		this.CopyInfo(this.SkinCutInfo, NewSkinCut.SkinCutInfo);
		NewSkinCut.tr.position = this.tr.position;
		NewSkinCut.tr.rotation = this.tr.rotation;
		NewSkinCut.LastHitId = this.LastHitId;
		NewSkinCut.Connections = new SkinCut.Connection[this.Connections.Length];
		NewSkinCut.FromCutoff = true;
		NewSkinCut.Animated = true;
		NewSkinCut.Instanced = true;
		NewSkinCut.HasPlayerConnected = false;
		NewSkinCut.CoreBroken = true;
		NewSkinCut.SkinCutBuffored = false;
		// Registers the new piece with the dissolve id it now shares with the stay part.
		SkinCut.OnDissolveAddAction(NewSkinCut, NewSkinCut.DissolveInstanceId);
		Material[] dissolveMats = DissolveManager.GetDissolveMats(NewSkinCut.DissolveInstanceId);
		for (int i = 0; i < this.SkinsCount; i++)
		{
			if (NewSkinCut.Skins[i])
			{
				NewSkinCut.Skins[i].sharedMaterials = dissolveMats;
			}
			// Mirrors the stay rule: a skin is shown only if it is in the first cutoff group, has
			// geometry on the down side, and its cutoff half is not empty.
			if (!SkinCut_Mesh.Cutoff_PostProcessedData[0].m_id.Contains(i) || SkinCut_Mesh.ModelPeaces[i].Empty || !SkinCut_Mesh.ModelPeaces[i].HasSideDown || SkinCut_Mesh.ModelPeaces[i].CutoffEmpty)
			{
				if (NewSkinCut.Skins[i])
				{
					NewSkinCut.Skins[i].gameObject.SetActive(false);
				}
			}
			else
			{
				// The new bindposes are applied only when this component is animated.
				if (this.Animated)
				{
					SkinCut_Mesh.ModelPeaces[i].MeshCutoff.bindposes = this.NewBindposeArray;
				}
				NewSkinCut.Skins[i].sharedMesh = SkinCut_Mesh.ModelPeaces[i].MeshCutoff;
				SkinCut_Mesh.ModelPeaces[i].MeshCutoffUsed = true;
				NewSkinCut.Skins[i].gameObject.SetActive(true);
				NewSkinCut.Connections[i] = new SkinCut.Connection();
				NewSkinCut.Connections[i].ConnectionVertexes = SkinCut_Mesh.NewConnections_Cutoff[i].NewConnectionVerts.ToArray();
				Transform[] array = null;
				if (SkinCut_Mesh.ModelPeaces[i].Cutoff.Bloods.Count > 0)
				{
					array = NewSkinCut.Skins[i].bones;
				}
				foreach (SkinCut_Mesh.Blood blood in SkinCut_Mesh.ModelPeaces[i].Cutoff.Bloods)
				{
					FXManager.AddBloodInstanceStatic(NewSkinCut.SkinCutInfo.CutBloodId, NewSkinCut.tr, array[blood.bone], this.NewBindposeArray[blood.bone], blood.Position, blood.Rotation, blood.Size);
				}
			}
		}
		// isHead is true when the first cutoff group contains mesh index 4 or 5.
		bool isHead = SkinCut_Mesh.Cutoff_PostProcessedData[0].m_id.Contains(4) || SkinCut_Mesh.Cutoff_PostProcessedData[0].m_id.Contains(5);
		if (this.CutCount <= 1 && this.Character != null)
		{
			NewSkinCut.Piece.SetLayerAnimationWeight(1, 0f);
			NewSkinCut.Anim.Play(this.Character.CrossFadeAnimator.GetCurrentAnimationStateInfo(0).shortNameHash, 0, 0f);
			NewSkinCut.Piece.SynchPiece(this.Character, isHead, this.IsPositive, false);
		}
		else
		{
			NewSkinCut.Piece.SetLayerAnimationWeight(1, 0f);
			NewSkinCut.Anim.Play(this.Piece.Anim.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);
			NewSkinCut.Piece.ForceSynchPiece(this.Piece, isHead, this.IsPositive, false);
		}
		// The stay part's up/down state is passed so the falling half knocks down to match it.
		NewSkinCut.Piece.SynchKnockdown(this.IsStayUp, this.IsPositive);
		this.KnockdownForce = NewSkinCut.Piece.transform.forward * (NewSkinCut.Piece.Force * ((!NewSkinCut.Piece.ForcePositive) ? -1f : 1f)) + Vector3.up * NewSkinCut.Piece.ForceUp;
		int currentKnockdownType = 0;
		if (this.Piece)
		{
			currentKnockdownType = (int)this.Piece.AnimationGetFloat(SkinCut_Piece.ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT_HASH);
		}
		int knockdownType = UnityEngine.Random.Range(0, this.SkinCutInfo.Data.KnockdownRandomCut + 1);
		if (currentKnockdownType == knockdownType && this.SkinCutInfo.Data.KnockdownRandomCut > 1)
		{
			knockdownType++;
			if (knockdownType >= this.SkinCutInfo.Data.KnockdownRandomCut)
			{
				knockdownType = 0;
			}
		}
		if (this.CutCount <= 1)
		{
			// On a first half cut the knockdown type is reset to 0, and the direction comes from
			// the IsRightCut argument, not from this component's field.
			if (NewSkinCut.HalfCut && !NewSkinCut.Piece.Knockdown())
			{
				NewSkinCut.Piece.AnimationSetFloat(SkinCut_Piece.ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT_HASH, 0f);
				NewSkinCut.Piece.SetKnockdownAnim((!IsRightCut) ? 1 : -1);
			}
		}
		// When the legs are cut off and the piece is already knocked down, the animator jumps
		// straight to the legs cut-off state.
		if (this.CutCount <= 1 && LegsCut && NewSkinCut.Piece.Knockdown())
		{
			if (this.SkinCutInfo.Data.AllowLegsCutOff)
			{
				NewSkinCut.Anim.Play("cut_off_legs", 0, 0f);
			}
		}
	}

	private static void ClearOldMesh(SkinnedMeshRenderer mf)
	{
	}

	/// <summary>
	/// Copies only these four settings, by reference. Cloth skins, blendshapes and additional
	/// objects stay as the target already has them.
	/// </summary>
	private void CopyInfo(SkinCut_Info from, SkinCut_Info to)
	{
		to.Data = from.Data;
		to.CombinedMeshSeparated = from.CombinedMeshSeparated;
		to.CutTag = from.CutTag;
		to.CutBloodId = from.CutBloodId;
	}

	/// <summary>
	/// Raises the static cut notification. When no handler is registered it does nothing.
	/// </summary>
	protected static void CutAction(SkinCutType cut)
	{
		Action<SkinCutType> action = SkinCut.cutAction;
		if (action == null)
		{
			return;
		}
		action(cut);
	}

	/// <summary>
	/// Removing before combining stops a handler registered twice from being called twice.
	/// </summary>
	public static void RegisterActionCut(Action<SkinCutType> _event)
	{
		SkinCut.cutAction = (Action<SkinCutType>)Delegate.Remove(SkinCut.cutAction, _event);
		SkinCut.cutAction = (Action<SkinCutType>)Delegate.Combine(SkinCut.cutAction, _event);
	}

	public static void UnregisterActionCut(Action<SkinCutType> _event)
	{
		SkinCut.cutAction = (Action<SkinCutType>)Delegate.Remove(SkinCut.cutAction, _event);
	}

	/// <summary>
	/// Only an intact, uncut component swaps to its cut skins here.
	/// </summary>
	public void CreateObjectNoCut()
	{
		if (!this.IsCutPart)
		{
			this.ForceCuttingParts();
		}
	}

	/// <summary>
	/// Builds the pieces from the shared results SkinCut_Mesh holds for this component's latest
	/// cut. The stay groups are handled first, then the cutoff groups.
	/// </summary>
	public void CreateObjects()
	{
		// Cleared so AddForceToPieace uses only a knockdown force set by AssignStay during this
		// call.
		this.KnockdownForce = Vector3.zero;
		if (this.LastDemageHitbox != null)
		{
			this.SlashSfx.Play(this.LastDemageHitbox.transform, this.CharacterFx);
		}
		else
		{
			this.SlashSfx.Play(this.tr, this.CharacterFx);
		}
		string name = "Mesh";
		if (this.Cfal == null && this.Character != null && this.Character.CrossFadeAnimator != null)
		{
			this.Cfal = this.Character.CrossFadeAnimator;
		}
		bool replaceOriginalWithStatic = false;
		// CutCount goes up before the CutCount < 2 checks below, so only the first cut can reuse
		// animated prefabs. Every later cut builds static pieces.
		this.CutCount++;
		this.SkinsCount = this.SkinCutInfo.Data.Mesh.Length;
		int stayGroupCount = SkinCut_Mesh.Stay_PostProcessedData.Count;
		// This is saved before AssignStay may reset DissolveInstanceId to -1 through
		// RemoveCurrentSkinCut.
		this.LastDissolveId = this.DissolveInstanceId;
		this.IsStayUp = true;
		// At most one notification fires, chosen in this order: half cut, then legs, then head.
		if (this.CutInHalf)
		{
			SkinCut.CutAction(SkinCutType.CutInHalf);
		}
		else if (this.LegsCut)
		{
			SkinCut.CutAction(SkinCutType.LegsCut);
		}
		else if (this.HeadCut)
		{
			SkinCut.CutAction(SkinCutType.HeadCut);
		}
		// The flags are saved because AssignStay may remove this source, and that clears these
		// fields before AssignCutoff needs them.
		bool headCut = this.HeadCut;
		bool halfCut = this.HalfCut;
		bool legsCut = this.LegsCut;
		bool isLeftCut = this.IsLeftCut;
		bool isRightCut = this.IsRightCut;
		if (stayGroupCount > 0)
		{
			for (int i = 0; i < stayGroupCount; i++)
			{
				// This always reads the size of group 0, whatever the loop index is.
				SkinCut.m_idCount = SkinCut_Mesh.Stay_PostProcessedData[0].m_id.Count;
				SkinCut skinCut = null;
				// The animated path is used only for the first group, when it has more than one
				// mesh, on the first cut, without ForceBake, and when the group has animation.
				if (i == 0 && SkinCut.m_idCount > 1 && this.CutCount < 2 && !this.ForceBake && SkinCut_Mesh.Stay_PostProcessedData[0].HasAnimatic)
				{
					// A component that is already a piece, or one marked AssignStayHere, becomes
					// the stay part itself. Otherwise a pooled prefab is fetched by SkinCutKey.
					if (this.IsCutPart || this.AssignStayHere)
					{
						skinCut = this;
					}
					else
					{
						skinCut = SkinCut.PlayAvaiableSkinCut(this, this.SkinCutKey, true);
					}
					if (skinCut != null)
					{
						skinCut.AssignStay(this);
						// The stay part's dissolve id is passed on to every piece built after it.
						this.LastDissolveId = skinCut.DissolveInstanceId;
						if (this.LastDissolveId >= 0)
						{
							SkinCut.OnDissolveAddAction(skinCut, this.LastDissolveId);
						}
					}
				}
				if (skinCut == null)
				{
					if (i == 0)
					{
						// When the first group cannot stay animated, the original is removed at
						// the end and replaced by static pieces.
						replaceOriginalWithStatic = true;
					}
					if (SkinCut_Mesh.Stay_PostProcessedData[i].m_id.Count != 0)
					{
						// A static stay piece is a new object on the cut layer, named after its
						// first mesh, with a child MeshFilter and MeshRenderer for each mesh id.
						GameObject stayObject = new GameObject();
						stayObject.layer = SkinCut.CutedLayer;
						stayObject.name = this.SkinCutInfo.Data.Mesh[SkinCut_Mesh.Stay_PostProcessedData[i].m_id[0]].name;
						stayObject.transform.position = base.transform.position;
						stayObject.transform.rotation = base.transform.rotation;
						stayObject.transform.localScale = base.transform.localScale;
						SkinCut stayPart = stayObject.AddComponent<SkinCut>();
						stayPart.IsCutPart = true;
						stayPart.Animated = false;
						stayPart.Instanced = true;
						stayPart.DissolveInstanceId = this.LastDissolveId;
						stayPart.LastHitId = this.LastHitId;
						stayPart.go = stayObject;
						stayPart.CutCount = this.CutCount;
						stayPart.SkinCutInfo = this.SkinCutInfo;
						stayPart.RegisterActionLoadGame();
						stayPart.HasPlayerConnected = false;
						stayPart.CoreBroken = true;
						stayPart.SkinCutBuffored = false;
						stayPart.FromCutoff = false;
						// These arrays are sized to every skin and indexed by mesh id, so entries
						// for meshes outside this group stay null.
						stayPart.StaticMesh = new MeshFilter[this.SkinsCount];
						stayPart.StaticRenderer = new MeshRenderer[this.SkinsCount];
						float stayTriangles = 0f;
						Bounds bounds = default(Bounds);
						int addedMeshCount = 0;
						for (int j = 0; j < SkinCut_Mesh.Stay_PostProcessedData[i].m_id.Count; j++)
						{
							int meshId = SkinCut_Mesh.Stay_PostProcessedData[i].m_id[j];
							GameObject meshObject = new GameObject(name, SkinCut.BakedComponents);
							meshObject.transform.SetParent(stayObject.transform, false);
							meshObject.layer = SkinCut.CutedLayer;
							SkinCut_Mesh.ModelPeaces[meshId].MeshStayUsed = true;
							stayPart.StaticMesh[meshId] = meshObject.GetComponent<MeshFilter>();
							stayPart.StaticMesh[meshId].sharedMesh = SkinCut_Mesh.ModelPeaces[meshId].MeshStay;
							stayPart.StaticRenderer[meshId] = meshObject.GetComponent<MeshRenderer>();
							if (stayPart.DissolveInstanceId >= 0)
							{
								stayPart.StaticRenderer[meshId].sharedMaterials = DissolveManager.GetDissolveMats(stayPart.DissolveInstanceId);
							}
							else
							{
								// With no dissolve running, the piece keeps the original skin's
								// materials for that mesh.
								stayPart.StaticRenderer[meshId].sharedMaterials = this.Skins[meshId].sharedMaterials;
							}
							if (stayPart.DissolveInstanceId >= 0)
							{
								SkinCut.OnDissolveAddAction(stayPart, stayPart.DissolveInstanceId);
							}
							stayTriangles += SkinCut_Mesh.ModelPeaces[meshId].StayTrianglesCount;
							// The first mesh's bounds replace the default value so that the origin
							// is not pulled into the total.
							if (addedMeshCount == 0)
							{
								bounds = SkinCut_Mesh.ModelPeaces[meshId].MeshStay.bounds;
							}
							else
							{
								bounds.Encapsulate(SkinCut_Mesh.ModelPeaces[meshId].MeshStay.bounds);
							}
							addedMeshCount++;
							foreach (SkinCut_Mesh.Blood blood in SkinCut_Mesh.ModelPeaces[meshId].Stay.Bloods)
							{
								FXManager.AddBloodInstanceStatic(this.SkinCutInfo.CutBloodId, stayObject.transform, blood.Position, blood.Rotation, blood.Size, stayObject.transform);
							}
						}
						this.GenerateCollider(bounds, stayObject);
						// t is this piece's share of the total triangles and sets its physics. For
						// example, 300 of 1200 triangles gives t = 0.25, which gives drag 0.325,
						// angular drag 1.5 and mass 1.825.
						float t = stayTriangles / this.SkinCutInfo.Data.TotalTris;
						Rigidbody rigidbody = stayObject.AddComponent<Rigidbody>();
						rigidbody.drag = Mathf.Lerp(0.2f, 0.7f, t);
						rigidbody.angularDrag = Mathf.Lerp(1f, 3f, t);
						rigidbody.mass = Mathf.Lerp(0.1f, 7f, t);
						this.AddForceToPieace(rigidbody, base.transform);
					}
				}
			}
		}
		SkinCut animatedCutoff = null;
		int cutoffGroupCount = SkinCut_Mesh.Cutoff_PostProcessedData.Count;
		if (cutoffGroupCount > 0)
		{
			for (int k = 0; k < cutoffGroupCount; k++)
			{
				SkinCut.m_idCount = SkinCut_Mesh.Cutoff_PostProcessedData[0].m_id.Count;
				SkinCut cutoffPart = null;
				if (k == 0 && SkinCut.m_idCount > 1 && this.CutCount < 2 && !this.ForceBake && SkinCut_Mesh.Cutoff_PostProcessedData[0].HasAnimatic)
				{
					// Cutoff halves always come from the pool and never reuse this component.
					cutoffPart = SkinCut.PlayAvaiableSkinCut(this, this.SkinCutKey, false);
					if (cutoffPart != null)
					{
						animatedCutoff = cutoffPart;
						this.AssignCutoff(cutoffPart, this.LastDissolveId, legsCut, headCut, halfCut, isLeftCut, isRightCut);
					}
				}
				if (cutoffPart == null)
				{
					// The static cutoff path reads m_id[0] with no count check, so every cutoff
					// group must contain at least one mesh id.
					GameObject cutoffObject = new GameObject();
					cutoffObject.layer = SkinCut.CutedLayer;
					cutoffObject.name = this.SkinCutInfo.Data.Mesh[SkinCut_Mesh.Cutoff_PostProcessedData[k].m_id[0]].name;
					cutoffObject.transform.position = base.transform.position;
					cutoffObject.transform.rotation = base.transform.rotation;
					cutoffObject.transform.localScale = base.transform.localScale;
					cutoffPart = cutoffObject.AddComponent<SkinCut>();
					cutoffPart.IsCutPart = true;
					cutoffPart.Animated = false;
					cutoffPart.Instanced = true;
					cutoffPart.DissolveInstanceId = this.LastDissolveId;
					cutoffPart.LastHitId = this.LastHitId;
					cutoffPart.go = cutoffObject;
					cutoffPart.CutCount = this.CutCount;
					cutoffPart.FromCutoff = true;
					cutoffPart.SkinCutInfo = this.SkinCutInfo;
					cutoffPart.RegisterActionLoadGame();
					cutoffPart.HasPlayerConnected = false;
					cutoffPart.CoreBroken = true;
					cutoffPart.SkinCutBuffored = false;
					cutoffPart.StaticMesh = new MeshFilter[this.SkinsCount];
					cutoffPart.StaticRenderer = new MeshRenderer[this.SkinsCount];
					float cutoffTriangles = 0f;
					Bounds cutoffBounds = default(Bounds);
					int addedMeshCount = 0;
					for (int l = 0; l < SkinCut_Mesh.Cutoff_PostProcessedData[k].m_id.Count; l++)
					{
						int meshId = SkinCut_Mesh.Cutoff_PostProcessedData[k].m_id[l];
						GameObject meshObject = new GameObject();
						meshObject.transform.SetParent(cutoffObject.transform, false);
						meshObject.layer = SkinCut.CutedLayer;
						SkinCut_Mesh.ModelPeaces[meshId].MeshCutoffUsed = true;
						cutoffPart.StaticMesh[meshId] = meshObject.AddComponent<MeshFilter>();
						cutoffPart.StaticMesh[meshId].sharedMesh = SkinCut_Mesh.ModelPeaces[meshId].MeshCutoff;
						cutoffPart.StaticRenderer[meshId] = meshObject.AddComponent<MeshRenderer>();
						if (cutoffPart.DissolveInstanceId >= 0)
						{
							cutoffPart.StaticRenderer[meshId].sharedMaterials = DissolveManager.GetDissolveMats(cutoffPart.DissolveInstanceId);
						}
						else
						{
							cutoffPart.StaticRenderer[meshId].sharedMaterials = this.Skins[meshId].sharedMaterials;
						}
						if (cutoffPart.DissolveInstanceId >= 0)
						{
							SkinCut.OnDissolveAddAction(cutoffPart, cutoffPart.DissolveInstanceId);
						}
						cutoffTriangles += SkinCut_Mesh.ModelPeaces[meshId].CutoffTrianglesCount;
						if (addedMeshCount == 0)
						{
							cutoffBounds = SkinCut_Mesh.ModelPeaces[meshId].MeshCutoff.bounds;
						}
						else
						{
							cutoffBounds.Encapsulate(SkinCut_Mesh.ModelPeaces[meshId].MeshCutoff.bounds);
						}
						addedMeshCount++;
						foreach (SkinCut_Mesh.Blood blood in SkinCut_Mesh.ModelPeaces[meshId].Cutoff.Bloods)
						{
							FXManager.AddBloodInstanceStatic(this.SkinCutInfo.CutBloodId, cutoffObject.transform, blood.Position, blood.Rotation, blood.Size, cutoffObject.transform);
						}
					}
					this.GenerateCollider(cutoffBounds, cutoffObject);
					float triangleShare = cutoffTriangles / this.SkinCutInfo.Data.TotalTris;
					Rigidbody cutoffBody = cutoffObject.AddComponent<Rigidbody>();
					cutoffBody.drag = Mathf.Lerp(0.2f, 0.7f, triangleShare);
					cutoffBody.angularDrag = Mathf.Lerp(1f, 3f, triangleShare);
					cutoffBody.mass = Mathf.Lerp(0.1f, 7f, triangleShare);
					this.AddForceToPieace(cutoffBody, base.transform);
				}
			}
		}
		// On a reused animated cutoff, a cloth skin is hidden when its connected skin is missing
		// or inactive, when that piece has no cloth, or when any cloth on it has a Connected value
		// other than 2.
		if (animatedCutoff != null && animatedCutoff.SkinCutInfo.ClothSkins.Length > 0)
		{
			for (int m = 0; m < animatedCutoff.SkinCutInfo.ClothSkins.Length; m++)
			{
				int connectToId = animatedCutoff.SkinCutInfo.ClothSkins[m].ConnectToId;
				if (!animatedCutoff.Skins[connectToId] || !animatedCutoff.Skins[connectToId].gameObject.activeSelf)
				{
					animatedCutoff.SkinCutInfo.ClothSkins[m].Mesh.gameObject.SetActive(false);
				}
				else if (SkinCut_Mesh.ModelPeaces[connectToId].HasCloth)
				{
					for (int n = 0; n < SkinCut_Mesh.ModelPeaces[connectToId].Cloths.Count; n++)
					{
						if (SkinCut_Mesh.ModelPeaces[connectToId].Cloths[n].Connected != 2)
						{
							animatedCutoff.SkinCutInfo.ClothSkins[m].Mesh.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					animatedCutoff.SkinCutInfo.ClothSkins[m].Mesh.gameObject.SetActive(false);
				}
			}
		}
		// A cut kept in place never removes the original.
		if (this.AssignStayHere)
		{
			replaceOriginalWithStatic = false;
		}
		this.ClearNavMeshArray(this.previousAnimated);
		// Static components, and originals replaced by static pieces, are removed once their
		// pieces exist.
		if (!this.Animated || replaceOriginalWithStatic)
		{
			this.RemoveCurrentSkinCut();
		}
	}

	/// <summary>
	/// Returns null when no prefab is registered for the key, when the limited pool gives nothing,
	/// or when the spawned object has no SkinCut. Otherwise the instance comes back active with all
	/// its skins shown.
	/// </summary>
	public static SkinCut PlayAvaiableSkinCut(SkinCut comp, string key, bool stay)
	{
		GameObject skinCutPrefab = PreloadManager.GetSkinCutPrefab(key);
		if (skinCutPrefab == null)
		{
			return null;
		}
		GameObject gameObject = PreloadManager.SpawnLimited(skinCutPrefab);
		if (gameObject == null)
		{
			return null;
		}
		SkinCut skinCut = gameObject.GetComponent<SkinCut>();
		if (skinCut != null)
		{
			SkinCut.ResetSkin(skinCut);
			if (stay)
			{
				skinCut.gameObject.SetActive(true);
			}
			else
			{
				skinCut.gameObject.SetActive(true);
			}
			return skinCut;
		}
		return null;
	}

	private static void ResetSkin(SkinCut Avaiable)
	{
		for (int i = 0; i < Avaiable.Skins.Length; i++)
		{
			Avaiable.Skins[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Runs once. The object is activated so the coroutine can start.
	/// </summary>
	public void Preload()
	{
		if (this.preloaded)
		{
			return;
		}
		base.gameObject.SetActive(true);
		this.preloadCoroutine = base.StartCoroutine(this.PreloadEnumerator());
	}

	/// <summary>
	/// Rebinds the animator and waits until it reports initialized before deactivating.
	/// keepAnimatorControllerStateOnDisable keeps that state while the object is inactive.
	/// </summary>
	private IEnumerator PreloadEnumerator()
	{
		this.preloaded = true;
		if (this.Anim != null)
		{
			this.Anim.keepAnimatorControllerStateOnDisable = true;
			if (!this.Anim.isInitialized)
			{
				this.Anim.Rebind();
				yield return new WaitWhile(() => !this.Anim.isInitialized);
			}
		}
		this.preloadCoroutine = null;
		base.gameObject.SetActive(false);
		yield break;
	}

	private void OnDisable()
	{
		if (this.preloadCoroutine != null)
		{
			this.preloadCoroutine = null;
		}
	}

	/// <summary>
	/// Only animated components need their animator rebound before use.
	/// </summary>
	public void Initialize()
	{
		if (this.Animated && !this.Anim.isInitialized)
		{
			this.Anim.keepAnimatorControllerStateOnDisable = true;
			this.Anim.Rebind();
		}
	}

	public void DestroyGameObject(bool immediate)
	{
		this.SynchronizeDestroyGameObject(immediate);
	}

	public bool IsReleasedOnce { get; set; }

	/// <summary>
	/// The null check uses Unity's destroyed-object test. An animated component loses its dissolve
	/// id and is deactivated before its generated meshes are cleared and it goes back to the
	/// preload manager.
	/// </summary>
	public void SynchronizeDestroyGameObject(bool immediate)
	{
		if (base.gameObject == null)
		{
			return;
		}
		if (!this.Animated)
		{
			FXManager.RemoveBloodInstance(this.SkinCutInfo.CutBloodId, this.tr);
			this.ClearAllSkinCuttedMeshes();
			InitializerUtils.PreloadManagerRelease(this, this.gameObject, immediate);
			return;
		}
		this.DissolveInstanceId = -1;
		base.gameObject.SetActive(false);
		this.ClearAllSkinCuttedMeshes();
		FXManager.RemoveBloodInstance(this.SkinCutInfo.CutBloodId, this.tr);
		InitializerUtils.PreloadManagerRelease(this, this.gameObject, immediate);
	}

	/// <summary>
	/// Meshes in an animated array were created by CutSkin and are destroyed. In a static array the
	/// entries are the pieces' own shared meshes, so only the references are dropped.
	/// </summary>
	private void ClearNavMeshArray(bool animated)
	{
		if (this.NewMeshArray != null)
		{
			if (animated)
			{
				for (int i = 0; i < this.NewMeshArray.Length; i++)
				{
					if (this.NewMeshArray[i])
					{
						UnityEngine.Object.DestroyImmediate(this.NewMeshArray[i], true);
					}
				}
			}
			else
			{
				for (int j = 0; j < this.NewMeshArray.Length; j++)
				{
					this.NewMeshArray[j] = null;
				}
			}
			this.NewMeshArray = null;
		}
	}

	/// <summary>
	/// Only meshes named exactly "SkinCutGeneratedMesh" are destroyed and unassigned, so meshes
	/// with any other name are left alone.
	/// </summary>
	private void ClearAllSkinCuttedMeshes()
	{
		this.ClearNavMeshArray(this.previousAnimated);
		if (this.Skins != null)
		{
			for (int i = 0; i < this.Skins.Length; i++)
			{
				if (this.Skins[i] != null && this.Skins[i].sharedMesh != null && this.Skins[i].sharedMesh.name == "SkinCutGeneratedMesh")
				{
					UnityEngine.Object.DestroyImmediate(this.Skins[i].sharedMesh, true);
					this.Skins[i].sharedMesh = null;
				}
			}
		}
		if (!this.Animated)
		{
			for (int j = 0; j < this.StaticMesh.Length; j++)
			{
				if (this.StaticMesh[j] != null && this.StaticMesh[j].sharedMesh != null && this.StaticMesh[j].sharedMesh.name == "SkinCutGeneratedMesh")
				{
					UnityEngine.Object.DestroyImmediate(this.StaticMesh[j].sharedMesh, true);
					this.StaticMesh[j].sharedMesh = null;
				}
			}
		}
	}

	public virtual string Id()
	{
		return "";
	}

	public virtual int Lod()
	{
		return this.lod;
	}

	public virtual string DisplayCategory()
	{
		return "";
	}

	/// <summary>
	/// Has three paths. A piece resets and destroys its own object. An original on a character
	/// clears its dissolve and destroys the character. One on a hazard moves that hazard to its
	/// Dead state.
	/// </summary>
	public void RemoveCurrentSkinCut()
	{
		if (this.IsCutPart)
		{
			this.ResetSkinCut();
			InitializerUtils.Destroy(this.go, false);
			return;
		}
		this.ResetCuttingParts();
		if (this.Character != null)
		{
			if (this.DissolveInstanceId >= 0)
			{
				DissolveManager.ClearCorePrefabFromDissolve(this.DissolveInstanceId);
			}
			this.DissolveInstanceId = -1;
			InitializerUtils.Destroy(this.Character.gameObject, false);
			return;
		}
		if (this.hazard != null)
		{
			if (this.DissolveInstanceId >= 0)
			{
				DissolveManager.ClearCorePrefabFromDissolve(this.DissolveInstanceId);
			}
			this.DissolveInstanceId = -1;
			this.hazard.GoToState(Hazard.State.Dead);
			return;
		}
		this.DissolveInstanceId = -1;
	}

	/// <summary>
	/// Runs once until ResetSkinCut clears Instanced. When NotCutted is true, the cut skins are
	/// shown uncut and the extra objects are registered for dissolve.
	/// </summary>
	public void Kill(bool NotCutted = true, bool AddDissolve = true)
	{
		if (this.Instanced)
		{
			return;
		}
		if (AddDissolve)
		{
			SkinCut.OnDissolveAction(this);
		}
		if (NotCutted)
		{
			this.ForceCuttingParts();
			this.StartRagdools();
		}
		this.KillVOSfx.Play(this.tr, this.CharacterFx);
		this.Instanced = true;
		this.HasPlayerConnected = true;
	}

	/// <summary>
	/// Returns to the uncut look: the full renderer is shown, the cut skins are hidden, the stored
	/// materials are restored, and the cut state and dissolve id are cleared.
	/// </summary>
	public void ResetSkinCut()
	{
		if (this.Rend)
		{
			this.Rend.gameObject.SetActive(true);
		}
		if (this.Skins != null)
		{
			for (int i = 0; i < this.Skins.Length; i++)
			{
				if (this.Skins[i])
				{
					this.Skins[i].gameObject.SetActive(false);
				}
			}
		}
		if (this.ResetMaterials != null)
		{
			for (int j = 0; j < this.ResetMaterials.Length; j++)
			{
				this.ResetMaterials[j].Rend.sharedMaterials = this.ResetMaterials[j].Mats;
			}
		}
		this.Instanced = false;
		this.DissolveInstanceId = -1;
		this.CutCount = 0;
		this.LegsCut = false;
		this.HalfCut = false;
		this.HeadCut = false;
		this.IsLeftCut = false;
		this.IsRightCut = false;
	}

	/// <summary>
	/// The component lookup is cached, and it is repeated only while the cached value is null.
	/// </summary>
	public PlatformSampler Sampler
	{
		get
		{
			if (this._Sampler == null)
			{
				this._Sampler = base.GetComponent<PlatformSampler>();
			}
			return this._Sampler;
		}
	}

	public CharacterFxManager CharacterFx
	{
		get
		{
			if (this._CharacterFx == null)
			{
				this._CharacterFx = base.GetComponent<CharacterFxManager>();
			}
			return this._CharacterFx;
		}
	}

	public int DissolveInstanceId
	{
		get
		{
			return this._DissolveInstanceId;
		}
		set
		{
			this._DissolveInstanceId = value;
		}
	}

	/// <summary>
	/// Builds CutPlane in local space and reports whether the cut is near vertical. That is when
	/// the angle between the world cut normal and world up lies strictly inside the min/max range;
	/// with the defaults, 90° is in and 75° is out. An allowed half cut swaps in a plane through
	/// local (0, 0.5, 0) with local right as its normal.
	/// </summary>
	protected bool PlaneFromHitbox(Vector3 position, Vector3 DirUp, bool AllowTopCutPlane = true)
	{
		float upAngle = Vector3.Angle(base.transform.TransformDirection(DirUp), Vector3.up);
		bool result = upAngle > this.CutHalfAngleMin && upAngle < this.CutHalfAngleMax;
		if (result && AllowTopCutPlane && this.SkinCutInfo.Data.AllowCutInHalf)
		{
			position = Vector3.up * 0.5f;
			DirUp = Vector3.right;
		}
		this.CutPlane = new Plane(DirUp, position);
		if (!this.Center)
		{
			this.Center = base.transform;
		}
		// The normal is flipped when needed so that Center's offset from this transform, in world
		// space, is on the positive side of the plane.
		if (!this.CutPlane.GetSide(this.Center.position - base.transform.position))
		{
			this.CutPlane = new Plane(-DirUp, position);
		}
		if (this.CutDebug)
		{
			this.CutDebug.transform.localPosition = position;
			this.CutDebug.transform.localRotation = Quaternion.LookRotation(this.CutPlane.normal);
		}
		return result;
	}

	public void ActivateCuttingParts()
	{
		for (int i = 0; i < this.Skins.Length; i++)
		{
			this.Skins[i].gameObject.SetActive(true);
		}
		this.StartRagdools();
	}

	/// <summary>
	/// A WeaponRagdoll is preferred. Otherwise a MeshRenderer is used, and objects with neither are
	/// skipped.
	/// </summary>
	private void StartRagdools()
	{
		for (int i = 0; i < this.SkinCutInfo.AdditionalObjects.Length; i++)
		{
			WeaponRagdoll component = this.SkinCutInfo.AdditionalObjects[i].GetComponent<WeaponRagdoll>();
			if (component != null)
			{
				DissolveManager.AddDissolveRenderer(component);
			}
			else
			{
				MeshRenderer meshRenderer = this.SkinCutInfo.AdditionalObjects[i].GetComponent<MeshRenderer>();
				if (meshRenderer != null)
				{
					DissolveManager.AddDissolveRenderer(meshRenderer, false);
				}
			}
		}
	}

	/// <summary>
	/// Hides the full renderer, cloth and blendshapes, and shows the separate skins that can be
	/// cut. ResetCuttingParts reverses this.
	/// </summary>
	public void ForceCuttingParts()
	{
		if (this.Rend)
		{
			this.Rend.gameObject.SetActive(false);
		}
		for (int i = 0; i < this.SkinCutInfo.ClothSkins.Length; i++)
		{
			this.SkinCutInfo.ClothSkins[i].Mesh.gameObject.SetActive(false);
		}
		for (int j = 0; j < this.SkinCutInfo.Blendshapes.Length; j++)
		{
			this.SkinCutInfo.Blendshapes[j].gameObject.SetActive(false);
		}
		for (int k = 0; k < this.Skins.Length; k++)
		{
			this.Skins[k].gameObject.SetActive(true);
		}
	}

	public void ResetCuttingParts()
	{
		this.ResetSkinCut();
		for (int i = 0; i < this.SkinCutInfo.ClothSkins.Length; i++)
		{
			this.SkinCutInfo.ClothSkins[i].Mesh.gameObject.SetActive(true);
		}
		for (int j = 0; j < this.SkinCutInfo.Blendshapes.Length; j++)
		{
			this.SkinCutInfo.Blendshapes[j].gameObject.SetActive(true);
		}
	}

	public static void ClearCache()
	{
	}

	/// <summary>
	/// On the first cut the cut skins and ragdoll objects are turned on first. Waiting for end of
	/// frame means the meshes are taken from this frame's final pose.
	/// </summary>
	public IEnumerator CutSkin()
	{
		if (this.CutCount == 0)
		{
			this.ActivateCuttingParts();
		}
		Material[] mats = new Material[2];
		int materialIndex = 0;
		int skinIndex = 0;
		yield return new WaitForEndOfFrame();
		// A component already queued for cutting is not queued a second time.
		if (this.SkinCutBuffored)
		{
			yield return null;
			yield break;
		}
		// Later cuts switch to baking once there is no piece or its death animation has finished.
		if (!this.ForceBake && this.CutCount > 0 && (this.Piece == null || this.Piece.DeathAnimationFinished()))
		{
			this.ForceBake = true;
		}
		this.NewBindpose = new List<Matrix4x4>(75);
		bool hasSkin = true;
		this.ClearNavMeshArray(this.previousAnimated);
		this.previousAnimated = this.Animated;
		if (this.Animated)
		{
			this.NewMeshArray = new Mesh[this.Skins.Length];
			int firstActiveSkin = -1;
			for (skinIndex = 0; skinIndex < this.NewMeshArray.Length; skinIndex++)
			{
				if (this.Skins[skinIndex] && this.Skins[skinIndex].gameObject.activeSelf)
				{
					if (this.NewMeshArray[skinIndex] == null)
					{
						this.NewMeshArray[skinIndex] = new Mesh();
					}
					else
					{
						this.NewMeshArray[skinIndex].Clear();
					}
					// A half cut copies the skinned mesh unchanged, keeping its skinning. Other
					// cuts bake the current pose, and the original skin is hidden unless this is
					// already a piece.
					if (this.CutInHalf)
					{
						this.NewMeshArray[skinIndex].vertices = this.Skins[skinIndex].sharedMesh.vertices;
						this.NewMeshArray[skinIndex].normals = this.Skins[skinIndex].sharedMesh.normals;
						this.NewMeshArray[skinIndex].tangents = this.Skins[skinIndex].sharedMesh.tangents;
						this.NewMeshArray[skinIndex].colors = this.Skins[skinIndex].sharedMesh.colors;
						this.NewMeshArray[skinIndex].uv = this.Skins[skinIndex].sharedMesh.uv;
						this.NewMeshArray[skinIndex].uv2 = this.Skins[skinIndex].sharedMesh.uv2;
						this.NewMeshArray[skinIndex].boneWeights = this.Skins[skinIndex].sharedMesh.boneWeights;
						this.NewMeshArray[skinIndex].bindposes = this.Skins[skinIndex].sharedMesh.bindposes;
						this.NewMeshArray[skinIndex].subMeshCount = this.Skins[skinIndex].sharedMesh.subMeshCount;
						for (int i = 0; i < this.NewMeshArray[skinIndex].subMeshCount; i++)
						{
							this.NewMeshArray[skinIndex].SetIndices(this.Skins[skinIndex].sharedMesh.GetIndices(i), this.Skins[skinIndex].sharedMesh.GetTopology(i), i);
						}
					}
					else
					{
						this.Skins[skinIndex].BakeMesh(this.NewMeshArray[skinIndex]);
						if (!this.IsCutPart)
						{
							this.Skins[skinIndex].gameObject.SetActive(false);
						}
					}
					if (firstActiveSkin < 0)
					{
						firstActiveSkin = skinIndex;
					}
					if (this.NewMeshArray[skinIndex].subMeshCount > this.Skins[skinIndex].sharedMaterials.Length)
					{
						int materialCount = this.Skins[skinIndex].sharedMaterials.Length;
						if (mats.Length != materialCount)
						{
							mats = new Material[materialCount];
						}
						for (materialIndex = 0; materialIndex < materialCount; materialIndex++)
						{
							mats[materialIndex] = this.Skins[skinIndex].sharedMaterials[materialIndex];
						}
						this.Skins[skinIndex].sharedMaterials = mats;
					}
				}
			}
			if (firstActiveSkin >= 0)
			{
				// For a baked mesh the new bindpose of each bone is bone.worldToLocal times the
				// skin's localToWorld. This makes the baked pose the rest pose while the original
				// bone weights are kept.
				if (!this.CutInHalf)
				{
					Transform[] bones = this.Skins[firstActiveSkin].bones;
					Matrix4x4 localToWorldMatrix = this.Skins[firstActiveSkin].localToWorldMatrix;
					int j = 0;
					int count = bones.Length;
					while (j < count)
					{
						this.NewBindpose.Add(bones[j].worldToLocalMatrix * localToWorldMatrix);
						j++;
					}
					j = 0;
					count = this.NewMeshArray.Length;
					while (j < count)
					{
						if (this.NewMeshArray[j])
						{
							this.NewMeshArray[j].boneWeights = this.Skins[j].sharedMesh.boneWeights;
						}
						j++;
					}
				}
				else
				{
					this.NewBindpose = Enumerable.ToList<Matrix4x4>(this.Skins[firstActiveSkin].sharedMesh.bindposes);
				}
				if (this.Connections.Length != this.Skins.Length)
				{
					this.Connections = new SkinCut.Connection[this.Skins.Length];
				}
			}
			else
			{
				// With no active skin nothing is queued, and the cut colliders are turned off.
				hasSkin = false;
			}
		}
		else
		{
			// Static pieces cut their own shared meshes directly.
			this.NewMeshArray = new Mesh[this.StaticMesh.Length];
			for (skinIndex = 0; skinIndex < this.NewMeshArray.Length; skinIndex++)
			{
				if (this.StaticMesh[skinIndex])
				{
					this.NewMeshArray[skinIndex] = this.StaticMesh[skinIndex].sharedMesh;
				}
			}
		}
		if (hasSkin)
		{
			this.SkinCutBuffored = true;
			SkinCut_Mesh.AddToBuffor(this, this.CutPlane);
		}
		else if (this.CutCollider.Length != 0)
		{
			for (int l = 0; l < this.CutCollider.Length; l++)
			{
				var gameObject = this.CutCollider[l];
				if (gameObject != null)
				{
					gameObject.gameObject.SetActive(false);
				}
			}
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Must run before any piece is built, because CutedLayer stays -1 until then.
	/// </summary>
	public static void InitLayers()
	{
		SkinCut.CutedLayer = LayerMask.NameToLayer("CuttedPiece");
	}

	/// <summary>
	/// The push starts as the direction from trans to the body's center of mass times 0.7, plus the
	/// cut direction times 2. It blends toward KnockdownForce by its larger |x| or |y| divided by
	/// 6, so 3 gives halfway and 6 or more gives all of it. Z is then scaled by 0.7 and Y by 1.5,
	/// and the result is applied as a velocity change, so mass does not matter.
	/// </summary>
	private void AddForceToPieace(Rigidbody Rig, Transform trans)
	{
		Vector3 force = (trans.TransformPoint(Rig.centerOfMass) - trans.position).normalized * 0.7f + this.CutDirection * 2f;
		float knockdownForceMax = Mathf.Max(Mathf.Abs(this.KnockdownForce.x), Mathf.Abs(this.KnockdownForce.y));
		if (knockdownForceMax > 0f)
		{
			force = Vector3.Lerp(force, this.KnockdownForce, knockdownForceMax / 6f);
		}
		force.z *= 0.7f;
		force.y *= 1.5f;
		Rig.AddForceAtPosition(force * 0.2f * this.PieceForceMultiply, trans.position, ForceMode.VelocityChange);
	}

	/// <summary>
	/// The capsule runs along the longest axis, with radius equal to the sum of the other two sizes
	/// divided by 4. For (0.2, 0.6, 0.3) that gives axis Y, height 0.6 and radius 0.125. When Z is
	/// longest but Y is not above X, the height is cut to 75% of Z. Bounds with a diagonal under
	/// 0.1 become a 0.01 cube. The box is half the size.
	/// </summary>
	private void GenerateCollider(Bounds Bound, GameObject Spawned)
	{
		CapsuleCollider capsuleCollider = Spawned.AddComponent<CapsuleCollider>();
		capsuleCollider.center = Bound.center;
		Vector3 size = Bound.size;
		if (size.sqrMagnitude < 0.01f)
		{
			size = Vector3.one * 0.01f;
			Bound.size = size;
		}
		if (size.y > size.x)
		{
			if (size.z > size.y)
			{
				capsuleCollider.direction = 2;
				capsuleCollider.height = size.z;
				capsuleCollider.radius = (size.x + size.y) / 4f;
			}
			else
			{
				capsuleCollider.direction = 1;
				capsuleCollider.height = size.y;
				capsuleCollider.radius = (size.x + size.z) / 4f;
			}
		}
		else if (size.z > size.x)
		{
			capsuleCollider.direction = 2;
			capsuleCollider.height = size.z * 0.75f;
			capsuleCollider.radius = (size.x + size.y) / 4f;
		}
		else
		{
			capsuleCollider.direction = 0;
			capsuleCollider.height = size.x;
			capsuleCollider.radius = (size.z + size.y) / 4f;
		}
		capsuleCollider.material = this.SkinCutInfo.CuttedPeacesPhysicMaterial;
		BoxCollider boxCollider = Spawned.AddComponent<BoxCollider>();
		boxCollider.center = Bound.center;
		boxCollider.size = size * 0.5f;
		boxCollider.material = this.SkinCutInfo.CuttedPeacesPhysicMaterial;
	}

	public void WorldTransformOfVertex(int VertexId, out Vector3 position, out Vector3 normal)
	{
		position = Vector3.zero;
		normal = Vector3.up;
	}

	private void OnDestroy()
	{
		if (!this.Animated)
		{
			// New delegates built on the same method and target compare equal, so these removals
			// undo the registrations.
			GameFlowFsm.UnregisterActionLoadGame(new Action<bool>(this.ActionLoadGame));
			GameFlowFsm.UnregisterActionLoadingStarted(new Action(this.ActionLoadingStarted));
		}
		if (this.SkinCutBuffored)
		{
			SkinCut_Mesh.DestroyedBuffor(this);
		}
	}

	/// <summary>
	/// Raised by Kill with the component being killed.
	/// </summary>
	public static event SkinCut.DissolveAction OnDissolveAction;

	/// <summary>
	/// Raised with a piece and the dissolve id it should join.
	/// </summary>
	public static event SkinCut.DissolveAddAction OnDissolveAddAction;

	/// <summary>
	/// The key used to fetch pooled animated prefabs from PreloadManager.
	/// </summary>
	public string SkinCutKey;

	public int lod;

	/// <summary>
	/// True for pieces made by a cut. Their removal destroys their own object, not the character.
	/// </summary>
	public bool IsCutPart;

	public bool IgnoreCutting;

	public bool AllowKillWithoutCut;

	public bool DissolveCustomTimes;

	public float DissolveIdleSpeed = 1f;

	public float DissolveSpeed = 1f;

	public float PieceForceMultiply = 1f;

	public WeaponHitbox LastDemageHitbox;

	[Header("FX config")]
	public int BloodSfxId = 3;

	public SfxSelection MeatHitSfx;

	public SfxSelection SlashSfx;

	public SfxSelection KillVOSfx;

	public GameObject go;

	public Transform tr;

	public Rigidbody rb;

	public Transform LookAtMe;

	/// <summary>
	/// Written by AssignStay and AssignCutoff, and read by AddForceToPieace.
	/// </summary>
	private Vector3 KnockdownForce = Vector3.zero;

	private static Action<SkinCutType> cutAction;

	/// <summary>
	/// Keeps the stay half on this component rather than on a pooled prefab, and the original is
	/// never removed.
	/// </summary>
	public bool AssignStayHere;

	private int SkinsCount;

	/// <summary>
	/// A dissolve id saved across a cut, since removing the source resets its live id. -1 means
	/// none.
	/// </summary>
	private int LastDissolveId = -1;

	private int _DissolveInstanceId = -1;

	private bool IsStayUp;

	private bool preloaded;

	private Coroutine preloadCoroutine;

	public DissolveManager.DissolveInstance Dissolve;

	[Header("Objects")]
	public Transform Center;

	public GameObject CutedLimbParticle;

	public Animator Anim;

	public SkinCut_Info SkinCutInfo;

	public Transform Player;

	public BoxCollider[] CutCollider;

	public GameCharacter Character;

	public Hazard hazard;

	public SkinCut_Piece Piece;

	public SkinnedMeshRenderer Rend;

	private PlatformSampler _Sampler;

	private CharacterFxManager _CharacterFx;

	[Header("Objects (Auto)")]
	public SkinnedMeshRenderer[] Skins;

	public MeshFilter[] StaticMesh;

	public MeshRenderer[] StaticRenderer;

	public SkinCut.Connection[] Connections;

	[Header("Generation")]
	public bool[] ActiveGameobject;

	public SkinCut.MaterialArray[] SharedMaterials;

	public int[] VertexCount;

	[HideInInspector]
	public Plane CutPlane;

	[HideInInspector]
	public GameCharacter CutOwner;

	public SkinCut.MaterialsReset[] ResetMaterials;

	[Header("State")]
	public bool Instanced;

	private bool previousAnimated;

	/// <summary>
	/// False for static pieces, which cut their MeshFilter meshes and play collision sounds.
	/// </summary>
	public bool Animated = true;

	public bool HasPlayerConnected;

	public bool CoreBroken;

	/// <summary>
	/// Set while the component waits in the SkinCut_Mesh queue, and cleared on newly made pieces.
	/// </summary>
	public bool SkinCutBuffored;

	/// <summary>
	/// Counts the cuts applied. Animated reuse and half cuts are limited to the first.
	/// </summary>
	public int CutCount;

	public bool FromCutoff;

	public bool AllowLegsCutoff;

	[NonSerialized]
	public bool LegsCut;

	public bool AllowHalfCut;

	[NonSerialized]
	public bool HalfCut;

	public bool IsLeftCut;

	public bool IsRightCut;

	[NonSerialized]
	public bool HeadCut;

	/// <summary>
	/// The open range, in degrees, between the world cut normal and world up that counts as a
	/// vertical half cut.
	/// </summary>
	public int CutHalfAngleMin = 75;

	public int CutHalfAngleMax = 105;

	/// <summary>
	/// The hit count of the last accepted cut, used to drop repeats.
	/// </summary>
	[HideInInspector]
	public int LastHitId;

	public bool IsPositive;

	/// <summary>
	/// Added together when a static stay mesh object is created.
	/// </summary>
	private static readonly Type[] BakedComponents = new Type[]
	{
		typeof(MeshFilter),
		typeof(MeshRenderer)
	};

	private static int CutedLayer = -1;

	private static int m_idCount = 0;

	public Mesh[] NewMeshArray;

	public List<BoneWeight> NewWeights;

	[HideInInspector]
	public List<Matrix4x4> NewBindpose;

	[HideInInspector]
	public Matrix4x4[] NewBindposeArray;

	public Vector3 CutDirection;

	public Transform CutDebug;

	[HideInInspector]
	public bool CutInHalf;

	public bool ForceBake;

	private const string CUTTED_LAYER_NAME = "CuttedPiece";

	private const string CUTTED_ANIMATED_LAYER_NAME = "CuttedPieceAnimated";

	private const float CuttedPeace_DragMin = 0.2f;

	private const float CuttedPeace_DragMax = 0.7f;

	private const float CuttedPeace_AngularDragMin = 1f;

	private const float CuttedPeace_AngularDragMax = 3f;

	private const float CuttedPeace_MassMin = 0.1f;

	private const float CuttedPeace_MassMax = 7f;

	private const int StaticAfterCuts = 2;

	public CrossFadeAnimatorPlayable Cfal;

	[Serializable]
	public class MaterialArray
	{
		public MaterialArray(Material[] Shared)
		{
			this.Shared = Shared;
		}

		public Material[] Shared;
	}

	/// <summary>
	/// The connection vertex indices for one skin, taken from the shared SkinCut_Mesh results. A
	/// new instance starts with an empty array.
	/// </summary>
	[Serializable]
	public class Connection
	{
		public Connection()
		{
			this.ConnectionVertexes = new int[0];
		}

		public int[] ConnectionVertexes;
	}

	public delegate void DissolveAction(SkinCut _Skin);

	public delegate void DissolveAddAction(SkinCut _Skin, int id);

	/// <summary>
	/// A renderer and the materials that ResetSkinCut puts back on it.
	/// </summary>
	[Serializable]
	public struct MaterialsReset
	{
		public Renderer Rend;

		public Material[] Mats;
	}
}
