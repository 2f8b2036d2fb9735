/*
 * Contract for anything that carries buffs; it extends INetworkChildBehaviour. Buffs are set up
 * with InitBuffs, advanced in update and fixed update with a time value, and torn down with
 * DestroyBuffs. Buff visuals and sounds are added from configs, and the returned integer ID is
 * later used to remove them or set their count.
 */
using Mirror;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IBuffTarget : INetworkChildBehaviour
	{
		void InitBuffs();
		void DoUpdateBuffs(float _time);
		void DoFixedUpdateBuffs(float _time);
		void DestroyBuffs();
		BuffComponent buffComponent { get; }
		float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner);

		void InitializeComponents();
		void StartBuff(int buffId);
		void StopBuff(int buffId);
		int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData);
		void RemoveBuffEffect(int ID, bool IsFinish = true);
		void SetCountBuffFx(int ID, int Value);
		void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData);
		/// <summary>
		/// Each GetHitEffect method takes a key and may update Priority and Value, which are passed
		/// by reference.
		/// </summary>
		void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_HitFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value);
		void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value);
	}
}
