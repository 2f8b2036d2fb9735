/*
 * Defines how each buff type behaves. BuffRun's virtual methods default to passing values through,
 * reporting no parameter id and zero-length value arrays, and returning true from updates. A
 * subclass therefore overrides only what it affects, reading its settings from the element's
 * arrays at slot numbers it declares as constants. Static helpers compare and merge durations and
 * use counts: a duration of 0 or less means no time limit, and a count of -100 or less means
 * unlimited uses. BuffRunWithFx ties a buff to a visual effect whose id it keeps in an int slot.
 */
using UnityEngine;
using System;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades {
	public abstract class BuffRun {
		/// <summary>
		/// These hooks let a run type add its own list entries through the BuffElementArray Add
		/// methods. BuffAttackHit_OnlyTakeDamageAndShowHit does this for six bool parameters.
		/// </summary>
		public virtual void SetBoolCache (BuffElementArray buffArray, BuffElement buff, int element) {
		}
		
		public virtual void SetIntCache (BuffElementArray buffArray, BuffElement buff, int element) {
		}
		
		public virtual void SetFloatCache (BuffElementArray buffArray, BuffElement buff, int element) {
		}
		
		public virtual void SetApplyCache (BuffElementArray buffArray, BuffElement buff, int element) {
		}

		/// <summary>
		/// The defaults return startValue unchanged, so an override must hand every id it does not
		/// handle back as received, as the overrides below do.
		/// </summary>
		public virtual bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			return startValue;
		}
		
		public virtual int ModifyIntParameter (BuffElement buff, int parameterType, int startValue, IBuffTarget owner) {
			return startValue;
		}
		
		public virtual float ModifyFloatParameter (BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			return startValue;
		}

		public virtual void ApplyBuffs (BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
		}

		public virtual void DoStart (BuffElement buff, IBuffTarget target) {
		}
		
		public virtual void DoEnd (BuffElement buff, IBuffTarget target, bool IsFinish = true) {
		}

		public virtual void DoSetFxCount (BuffElement buff, IBuffTarget target, int Value) {
		}
		
		/// <summary>
		/// Returning true keeps the buff. BuffElementArray ends an element and frees its slot once
		/// the element's update reports false.
		/// </summary>
		public virtual bool DoUpdate (float timer, float time, BuffElement buff, IBuffTarget target) {
			return true;
		}
		
		/// <summary>
		/// True while the buff should stay. A duration of 0 or less never expires; otherwise the
		/// buff lasts while timer is below the duration, so a duration of 3 keeps it at timer 2.5
		/// and ends it at 3.
		/// </summary>
		public static bool DoUpdateTimer (float timer, BuffElement buff, int timerFloatParameter) {
			// At the moment returning if timer is 0 or not for every effect that calls this function designed to have an expired state
			return buff.f[timerFloatParameter] <= 0f || timer < buff.f[timerFloatParameter];
		}
		
		/// <summary>
		/// Adds a use-count test to DoUpdateTimer: the count must be -100 or less (unlimited) or
		/// above 0. A count of 0, or of -5, ends the buff even with time left.
		/// </summary>
		public static bool DoUpdateTimerAndUsage (float timer, BuffElement buff, int timerFloatParameter, int usageIntParameter) {
			// At the moment returning if timer is 0 or not for every effect that calls this function designed to have an expired state
			return (buff.f[timerFloatParameter] <= 0f || timer < buff.f[timerFloatParameter]) && (buff.i[usageIntParameter] <= -100 || buff.i[usageIntParameter] > 0);
		}
		
		/// <summary>
		/// Compares the receiver's remaining time (its duration minus receiver.GetTimer()) with the
		/// giver's duration. Returns true only when the giver's duration is above 0 and the
		/// receiver either has none (0 or less) or has more time remaining than the giver's
		/// duration. For example, a duration of 10 with timer 4 leaves 6, so a giver of 5 returns
		/// true and a giver of 8 returns false.
		/// </summary>
		public static bool ShouldResetBuffTime (BuffElement receiver, BuffElement giver, int receiverTimerFloatParameter, int giverTimerFloatParameter) {
			float timer = receiver.GetTimer ();
			float receiverTimer = receiver.f [receiverTimerFloatParameter];
			float giverTimer = giver.f [giverTimerFloatParameter];
			return giverTimer > 0f && (receiverTimer <= 0f || receiverTimer - timer > giverTimer);
		}
		
		public static bool ShouldResetBuffTimeAndUsage (BuffElement receiver, BuffElement giver, int receiverTimerFloatParameter, int giverTimerFloatParameter, int receiverUseNumberIntParameter, int giverUseNumberIntParameter) {
			int receiverUseNumber = receiver.i [receiverUseNumberIntParameter];
			int giverUserNumber = giver.i [giverUseNumberIntParameter];
			// Because && binds tighter than ||, this is true when the giver is unlimited, or when
			// the receiver is limited and the giver has at least as many uses (receiver 2, giver
			// 3). Otherwise the same time test as ShouldResetBuffTime decides.
			if (giverUserNumber <= -100 || receiverUseNumber > -100 && giverUserNumber >= receiverUseNumber) {
				return true;
			}
			float timer = receiver.GetTimer ();
			float receiverTimer = receiver.f [receiverTimerFloatParameter];
			float giverTimer = giver.f [giverTimerFloatParameter];
			return giverTimer > 0f && (receiverTimer <= 0f || receiverTimer - timer > giverTimer);
		}
		
		/// <summary>
		/// The duration is replaced, not added: if either side is 0 or less, the receiver becomes
		/// unlimited (0); otherwise it takes the giver's duration. Use counts add, so 2 + 3 = 5,
		/// unless either side is -100 or less, which sets -100.
		/// </summary>
		public static void AddBuffTimeAndUsage (BuffElement receiver, BuffElement giver, int receiverTimerFloatParameter, int giverTimerFloatParameter, int receiverUseNumberIntParameter, int giverUseNumberIntParameter) {
			if (receiver.f [receiverTimerFloatParameter] <= 0f || giver.f [giverTimerFloatParameter] <= 0f) {
				receiver.f [receiverTimerFloatParameter] = 0f;
			} else {
				receiver.f [receiverTimerFloatParameter] = giver.f [giverTimerFloatParameter];
			}
			if (receiver.i [receiverUseNumberIntParameter] <= -100 || giver.i [giverUseNumberIntParameter] <= -100) {
				receiver.i [receiverUseNumberIntParameter] = -100;
			} else {
				receiver.i [receiverUseNumberIntParameter] += giver.i [giverUseNumberIntParameter];
			}
		}

		/// <summary>
		/// Copies the duration and the use count outright, including the unlimited markers.
		/// </summary>
		public static void SetBuffTimeAndUsage (BuffElement receiver, BuffElement giver, int receiverTimerFloatParameter, int giverTimerFloatParameter, int receiverUseNumberIntParameter, int giverUseNumberIntParameter) {
			receiver.f [receiverTimerFloatParameter] = giver.f [giverTimerFloatParameter];
			receiver.i [receiverUseNumberIntParameter] = giver.i [giverUseNumberIntParameter];
		}
		
		public virtual bool DoFixedUpdate (float fixedTimer, float fixedTime, BuffElement buff, IBuffTarget target) {
			return true;
		}
		
		/// <summary>
		/// Each length is how many slots of that kind the buff needs. SetRuntimeDefaultArrays sizes
		/// the element's arrays from these values.
		/// </summary>
		public virtual int boolArrayLength {
			get { return 0; }
		}

		public virtual int intArrayLength {
			get { return 0; }
		}

		public virtual int floatArrayLength {
			get { return 0; }
		}

		public virtual int stringArrayLength {
			get { return 0; }
		}

		public virtual int colorArrayLength {
			get { return 0; }
		}

		public virtual int vectorArrayLength {
			get { return 0; }
		}

		public virtual int gameObjectArrayLength {
			get { return 0; }
		}

		public virtual int objectArrayLength {
			get { return 0; }
		}


		/*** Runtime ***/
		public void SetRuntimeDefaultArrays (BuffElement buff) {
			// Sizes all eight of the element's arrays from the length properties. A length of 0
			// leaves that array as it is.
			SetRuntimeValuesArray (boolArrayLength, ref buff.b);
			SetRuntimeValuesArray (intArrayLength, ref buff.i);
			SetRuntimeValuesArray (floatArrayLength, ref buff.f);
			SetRuntimeValuesArray (stringArrayLength, ref buff.s);
			SetRuntimeValuesArray (colorArrayLength, ref buff.c);
			SetRuntimeValuesArray (vectorArrayLength, ref buff.v);
			SetRuntimeValuesArray (gameObjectArrayLength, ref buff.g);
			SetRuntimeValuesArray (objectArrayLength, ref buff.o);
		}

		/// <summary>
		/// Size 0 leaves the array untouched, even if it is null. A null array is created at size,
		/// and a shorter one is resized with its contents kept. The array never shrinks, so length
		/// 3 with size 1 stays 3.
		/// </summary>
		public static void SetRuntimeValuesArray <T> (int size, ref T[] arrayValues) {
			if (size != 0) {
				if (arrayValues == null) {
					arrayValues = new T[size];
				} else {
					if (arrayValues.Length < size) {
						Array.Resize (ref arrayValues, size);
					}
				}
			}
		}
		
		/// <summary>
		/// True for the nine float bonus ids listed (cut, energy, poison, fire, ice, stone, wind,
		/// water and heavy cut); every other id returns false.
		/// </summary>
		public static bool IsAllDamageBonus (int parameterType) {
			switch (parameterType) {							   
				case BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_POISON_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_ICE_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_STONE_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_WIND_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_WATER_DAMAGE_BONUS:		return true;
				case BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS:		return true;
				default: 		return false;
			}
		}

		/// <summary>
		/// The resistance counterpart of IsAllDamageBonus, covering the same nine kinds.
		/// </summary>
		public static bool IsAllDamageResistance (int parameterType) {
			switch (parameterType) {							   
				case BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_POISON_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_FIRE_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_ICE_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_STONE_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_WIND_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_WATER_DAMAGE_RESISTANCE:		return true;
				case BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE:		return true;
				default: 		return false;
			}
		}

		/// <summary>
		/// The default 0 matches the table value for which BuffElementArray.SetCache adds no entry.
		/// Subclasses return a parameter id instead, or -1 when they register entries themselves.
		/// </summary>
		internal virtual int FloatParameterType () {
			return 0;
		}

		internal virtual int BoolParameterType () {
			return 0;
		}

		internal virtual int IntParameterType () {
			return 0;
		}

		internal virtual int ApplyParameterType () {
			return 0;
		}
		
		
		/*** Serialize ***/
		public virtual bool DeserializeReplaceBool (BuffElement buff, int parameterId, bool value) {
			// The defaults keep the incoming value. An override can return the value already on
			// buff instead, as BuffRunWithFx does for its effect id.
			return value;
		}
		
		public virtual int DeserializeReplaceInt (BuffElement buff, int parameterId, int value) {
			return value;
		}

		public virtual float DeserializeReplaceFloat (BuffElement buff, int parameterId, float value) {
			return value;
		}
		
		public virtual string DeserializeReplaceString (BuffElement buff, int parameterId, string value) {
			return value;
		}
		
		public virtual Color DeserializeReplaceColor (BuffElement buff, int parameterId, Color value) {
			return value;
		}
		
		public virtual Vector3 DeserializeReplaceVector3 (BuffElement buff, int parameterId, Vector3 value) {
			return value;
		}
		
		public virtual GameObject DeserializeReplaceGameObject (BuffElement buff, int parameterId, GameObject value) {
			return value;
		}
	}
	
	/// <summary>
	/// Subclasses name the int slot that holds the effect id and the effect type. When BuffType is
	/// None, every effect call is skipped.
	/// </summary>
	public abstract class BuffRunWithFx : BuffRun {		
		/// <summary>
		/// The element's int array must be long enough to include this slot.
		/// </summary>
		public abstract int FxIdIntParameter ();
		
		public virtual FXManager.BuffTypes BuffType () {
			return FXManager.BuffTypes.None;
		}
		
		/// <summary>
		/// Starts the effect on the target and stores the returned id, so DoEnd and DoSetFxCount
		/// can address it later.
		/// </summary>
		public override void DoStart (BuffElement buff, IBuffTarget target) {
			FXManager.BuffTypes buffType = BuffType ();
			if (buffType != FXManager.BuffTypes.None) {
				buff.i[FxIdIntParameter ()] = FXManager.PlayBuffFx (buffType, target, 0);
			}
		}
		
		/// <summary>
		/// Stops the effect through the id saved by DoStart, passing IsFinish on to
		/// FXManager.StopBuffFx.
		/// </summary>
		public override void DoEnd (BuffElement buff, IBuffTarget target, bool IsFinish = true) {
			if (BuffType () != FXManager.BuffTypes.None) {
				FXManager.StopBuffFx (buff.i[FxIdIntParameter ()], target, IsFinish);
			}
		}

		public override void DoSetFxCount (BuffElement buff, IBuffTarget target, int Value) {
			if (BuffType () != FXManager.BuffTypes.None) {
				FXManager.SetCountBuffFx (buff.i[FxIdIntParameter ()], target, Value);
			}
		}

		/// <summary>
		/// For the effect slot, returns the id held by the live element, so loading saved values
		/// does not overwrite the id of an effect already playing. All other slots take the
		/// incoming value.
		/// </summary>
		public override int DeserializeReplaceInt (BuffElement buff, int parameterId, int value) {
			if (parameterId == FxIdIntParameter ()) {
				return buff.i[parameterId];
			}
			return value;
		}
	}


	/*** ATTACK HIT ***/
	public class BuffAttackHit_AddPushMove : BuffRun {
		/// <summary>
		/// Float slots 0 to 2 hold the duration and the horizontal and vertical push amounts;
		/// ApplyBuffs answers apply parameter 95.
		/// </summary>
		public const int ID = 152;
		
		public const int timerFloatParameter = 0;
		public const int moveHorizontalFloatParameter = 1;
		public const int moveVerticalFloatParameter = 2;
		
		internal override int ApplyParameterType () {
			return 95;
		}

		public override void ApplyBuffs (BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if (parameterType == 95) {
				if (target != null) {
					GameCharacter character = target.GetComponent<GameCharacter> ();
					// Acts only on a living GameCharacter. Both amounts are converted together
					// with the duration by BuffAttackHit_DamageDoT.GetDpsDamage before use.
					if (character != null && character.IsAlive ()) {
						float time = buff.f[timerFloatParameter];
						float moveX = BuffAttackHit_DamageDoT.GetDpsDamage (time, buff.f[moveHorizontalFloatParameter]);
						float moveY = BuffAttackHit_DamageDoT.GetDpsDamage (time, buff.f[moveVerticalFloatParameter]);
                        bool forcePositive = character.ForcePositive;
                        // The horizontal push flips sign when facing right without ForcePositive,
                        // or facing left with it. Facing right with ForcePositive, or left without
                        // it, keeps the sign.
                        if (character.IsFacingRight()) {
                            if (!forcePositive) {
                                moveX = -moveX;
                            }
                        } else {
                            if (forcePositive) {
                                moveX = -moveX;
                            }
                        }
						ApplyBuff (buff, target, owner, time, moveX, moveY);
					}
				}
			}
		}
		
		/// <summary>
		/// Adds a type 151 buff to the target and writes into its float slots 0 to 2 using this
		/// class's constants, so that type's float layout must match. If the add returns null,
		/// nothing happens. DoStart runs only after the values are set.
		/// </summary>
		public static void ApplyBuff (BuffElement buff, BuffComponent target, IBuffTarget owner, float time, float moveHorizontalPerSecond, float moveVerticalPerSecond) {
			BuffElement buffSearch = target.AddBuffCached (151);
			if (buffSearch != null) {
				buffSearch.f[timerFloatParameter] = time;
				buffSearch.f[moveHorizontalFloatParameter] = moveHorizontalPerSecond;
				buffSearch.f[moveVerticalFloatParameter] = moveVerticalPerSecond;
				
				buffSearch.DoStart (target.buffTarget);
			}
		}
		
		public override int floatArrayLength {
			get { return 3; }
		}
	}
	public class BuffAttackHit_CameraShake : BuffRun {
		/// <summary>
		/// Apply parameter 86 queues a camera shake on the target's transform. The shake type and
		/// loop count come from int slots 0 and 1, and the length from float slot 0.
		/// </summary>
		public const int ID = 130;
		
		public const int typeIntParameter = 0;
		public const int loopsIntParameter = 1;
		public const int lengthFloatParameter = 0;
		
		public override int intArrayLength {
			get { return 2; }
		}

		public override int floatArrayLength {
			get { return 1; }
		}

		internal override int ApplyParameterType () {
			return 86;
		}

		public override void ApplyBuffs (BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if (parameterType == 86) {
				MassVirtualCameraTarget.AddVirtualCameraEffect (new VirtualCameraShake ((target as Component).transform, buff.i [typeIntParameter], buff.i [loopsIntParameter], buff.f [lengthFloatParameter]));
			}
		}
	}

	public class BuffAttackHit_ForceParryStateOnHit : BuffRun {
		/// <summary>
		/// Flag buff: answers bool parameter 99 with true and returns every other parameter as
		/// passed in. Once such a buff is present, the chained result is true whatever came before.
		/// IgnoreAttackPush, IgnoreAttackStagger, IgnoreAttackStopframe, IgnoreGuard,
		/// IgnoreHitAnimation, IgnoreInterruptOnHit, InterruptAttackWithGuard and InvertAttack
		/// follow the same pattern with ids 16, 15, 17, 24, 52, 53, 98 and 101.
		/// </summary>
		public const int ID = 164;
		
		internal override int BoolParameterType () {
			return 99;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 99) {
				return true;
			}
			return startValue;
		}
	}
	
	public class BuffAttackHit_IgnoreAttackPush : BuffRun {
		public const int ID = 59;
		
		internal override int BoolParameterType () {
			return 16;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 16) {
				return true;
			}
			return startValue;
		}
	}
	
	public class BuffAttackHit_IgnoreAttackStagger : BuffRun {
		public const int ID = 58;
		
		internal override int BoolParameterType () {
			return 15;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 15) {
				return true;
			}
			return startValue;
		}
	}
	
	public class BuffAttackHit_IgnoreAttackStopframe : BuffRun {
		public const int ID = 60;
		
		internal override int BoolParameterType () {
			return 17;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 17) {
				return true;
			}
			return startValue;
		}
	}

	public class BuffAttackHit_IgnoreGuard : BuffRun {
		/// <summary>
		/// Reserves one float slot and one int slot, matching startTimeFloatParameter and
		/// pivotIdIntParameter; its bool effect forces parameter 24 true.
		/// </summary>
		public const int ID = 20;

		public const int startTimeFloatParameter = 0;
		
		public const int pivotIdIntParameter = 0;

		internal override int BoolParameterType () {
			return 24;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 24) {
				return true;
			}
			return startValue;
		}
		
		public override int floatArrayLength {
			get { return 1; }
		}

		public override int intArrayLength {
			get { return 1; }
		}
	}

	public class BuffAttackHit_IgnoreHitAnimation : BuffRun {
		public const int ID = 63;
		
		internal override int BoolParameterType () {
			return 52;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 52) {
				return true;
			}
			return startValue;
		}
	}

	public class BuffAttackHit_IgnoreInterruptOnHit : BuffRun {
		public const int ID = 65;
		
		internal override int BoolParameterType () {
			return 53;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 53) {
				return true;
			}
			return startValue;
		}
	}
	
	public class BuffAttackHit_InterruptAttackWithGuard : BuffRun {
		public const int ID = 163;
		
		internal override int BoolParameterType () {
			return 98;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 98) {
				return true;
			}
			return startValue;
		}
	}
	
	public class BuffAttackHit_InvertAttack : BuffRun {
		public const int ID = 169;
		
		internal override int BoolParameterType () {
			return 101;
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 101) {
				return true;
			}
			return startValue;
		}
	}
	
	public class BuffAttackHit_KnockdownResistance : BuffRun {
		/// <summary>
		/// Float parameter 21 is multiplied by float slot 0, so 1.0 × 0.25 gives 0.25. Several
		/// copies compound in list order.
		/// </summary>
		public const int ID = 61;
		
		public const int parameterFloatParameter = 0;

		internal override int FloatParameterType () {
			return 21;
		}

		public override float ModifyFloatParameter (BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if (parameterType == 21) {
				return startValue * buff.f [parameterFloatParameter];
			}
			return startValue;
		}
		
		public override int floatArrayLength {
			get { return 1; }
		}
	}

	public class BuffAttackHit_OnlyTakeDamageAndShowHit : BuffRun {
		/// <summary>
		/// Returns -1 as its bool type and registers six bool parameters itself in SetBoolCache.
		/// Five of them (15, 16, 17, 52 and 53) match the ignore-stagger, push, stopframe,
		/// hit-animation and interrupt buffs above; the sixth is 63.
		/// </summary>
		public const int ID = 128;

		internal override int BoolParameterType () {
			return -1;
		}

		public override void SetBoolCache (BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddBoolParameterCache (15, element);
			buffArray.AddBoolParameterCache (16, element);
			buffArray.AddBoolParameterCache (17, element);
			buffArray.AddBoolParameterCache (52, element);
			buffArray.AddBoolParameterCache (53, element);
			buffArray.AddBoolParameterCache (63, element);
		}

		public override bool ModifyBoolParameter (BuffElement buff, int parameterType, bool startValue) {
			if (parameterType == 15) {
				return true;
			}
			if (parameterType == 16) {
				return true;
			}
			if (parameterType == 17) {
				return true;
			}
			if (parameterType == 52) {
				return true;
			}
			if (parameterType == 53) {
				return true;
			}
			if (parameterType == 63) {
				return true;
			}
			return startValue;
		}

		internal override int FloatParameterType () {
			return 21;
		}

		public override float ModifyFloatParameter (BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			// Float parameter 21 becomes 0 whatever its start value, which discards earlier
			// multipliers. Later multiplying buffs such as BuffAttackHit_KnockdownResistance leave
			// it at 0.
			if (parameterType == 21) {
				return 0f;
			}
			return startValue;
		}
	}
}
