/*
 * Keeps a growable array of buff elements, where a type of 0 marks a free slot, and answers
 * parameter queries by passing a start value through every buff registered for that parameter.
 * SetCache builds four lookup lists (bool, int, float, apply) of parameter/element pairs from each
 * live element's type, so a query scans only the matching entries instead of every buff. Every add
 * or removal calls ResetCache, and the next query rebuilds the lists lazily. Removals run DoEnd,
 * clear the type, and then report the type to BuffComponent.ActionRemoveBuffCached.
 */
using UnityEngine;
using System;

namespace SolvaVo.FreeBlades {
	[System.Serializable]
	public class BuffElementArray {
		public BuffElement[] Buffs = new BuffElement[0];
		
		/// <summary>
		/// Stays false until SetCache completes, and every Modify and ApplyBuffs call rebuilds the
		/// lists first while it is false. It is NonSerialized, so a loaded array starts uncached.
		/// </summary>
		[NonSerialized] bool cached;
		/// <summary>
		/// One lookup entry pairs a parameter id with the index into Buffs of the element that
		/// handles it. An element can appear in several entries, one per parameter.
		/// </summary>
		public struct ParameterCache {
			public int parameter;
			public int element;
		}
		/// <summary>
		/// These are starting capacities only: 16 for int entries and 8 × 16 = 128 for bool, float
		/// and apply. The Add methods double a list when it fills.
		/// </summary>
		const int MaxElementsNumber = 16;
		const int BoolParameterCacheSize = 8 * MaxElementsNumber;
		[NonSerialized] ParameterCache[] boolParameterCache = new ParameterCache[BoolParameterCacheSize];
		[NonSerialized] int boolParameterCacheCount;
		const int IntParameterCacheSize = MaxElementsNumber;
		[NonSerialized] ParameterCache[] intParameterCache = new ParameterCache[IntParameterCacheSize];
		[NonSerialized] int intParameterCacheCount;
		const int FloatParameterCacheSize = 8 * MaxElementsNumber;
		[NonSerialized] ParameterCache[] floatParameterCache = new ParameterCache[FloatParameterCacheSize];
		[NonSerialized] int floatParameterCacheCount;
		const int ApplyParameterCacheSize = 8 * MaxElementsNumber;
		[NonSerialized] ParameterCache[] applyParameterCache = new ParameterCache[ApplyParameterCacheSize];
		[NonSerialized] int applyParameterCacheCount;
		const int ApplyBuffsDepthMax = 2;
		
		/// <summary>
		/// Marks the lists stale and empties them. The rebuild waits until the next query.
		/// </summary>
		public void ResetCache () {
			cached = false;
			boolParameterCacheCount = intParameterCacheCount = floatParameterCacheCount = applyParameterCacheCount = 0;
		}
		
		public void SetCache () {
			// The counts are cleared before rebuilding, so calling SetCache twice does not
			// register entries twice.
			boolParameterCacheCount = intParameterCacheCount = floatParameterCacheCount = applyParameterCacheCount = 0;
			int bpt, ipt, fpt, apt;
			// For each list, a non-empty element's table value decides what happens. A value of 0
			// adds nothing, -1 lets the element register its own entries through its Set*Cache
			// call (one element may add several parameters), and any other value is added as a
			// single entry. Entries follow element order, which is the order in which buffs are
			// later applied.
			for (int i = 0, n = Buffs.Length; i < n; i++) {
				int type = Buffs[i].type;
				if (type != 0) {
					bpt = BuffElement.boolParameterType[type];
					ipt = BuffElement.intParameterType[type];
					fpt = BuffElement.floatParameterType[type];
					apt = BuffElement.applyParameterType[type];
					if (bpt == -1) {
						Buffs[i].SetBoolCache (this, i);
					} else if (bpt != 0) {
						AddBoolParameterCache (bpt, i);
					}
					if (ipt == -1) {
						Buffs[i].SetIntCache (this, i);
					} else if (ipt != 0) {
						AddIntParameterCache (ipt, i);
					}
					if (fpt == -1) {
						Buffs[i].SetFloatCache (this, i);
					} else if (fpt != 0) {
						AddFloatParameterCache (fpt, i);
					}
					if (apt == -1) {
						Buffs[i].SetApplyCache (this, i);
					} else if (apt != 0) {
						AddApplyParameterCache (apt, i);
					}
				}
			}
			// Set only after every entry has been added.
			cached = true;
		}
		
		/// <summary>
		/// Appends one entry and doubles the list when it is full, so a full 128-entry list grows
		/// to 256. Mathf.Max lets a zero-length list grow to 1. Duplicate pairs are stored as
		/// given, so the loop in ModifyBoolParameter would call that buff once per copy.
		/// </summary>
		public void AddBoolParameterCache (int parameter, int element) {
			if (boolParameterCacheCount >= boolParameterCache.Length) {
				BuffRun.SetRuntimeValuesArray (Mathf.Max (1, boolParameterCacheCount * 2), ref boolParameterCache);
			}
			boolParameterCache [boolParameterCacheCount].parameter = parameter;
			boolParameterCache [boolParameterCacheCount].element = element;
			boolParameterCacheCount++;
		}
		
		/// <summary>
		/// Grows the same way as AddBoolParameterCache; the int list starts at 16 entries.
		/// </summary>
		public void AddIntParameterCache (int parameter, int element) {
			if (intParameterCacheCount >= intParameterCache.Length) {
				BuffRun.SetRuntimeValuesArray (Mathf.Max (1, intParameterCacheCount * 2), ref intParameterCache);
			}
			intParameterCache [intParameterCacheCount].parameter = parameter;
			intParameterCache [intParameterCacheCount].element = element;
			intParameterCacheCount++;
		}
		
		public void AddFloatParameterCache (int parameter, int element) {
			if (floatParameterCacheCount >= floatParameterCache.Length) {
				BuffRun.SetRuntimeValuesArray (Mathf.Max (1, floatParameterCacheCount * 2), ref floatParameterCache);
			}
			floatParameterCache [floatParameterCacheCount].parameter = parameter;
			floatParameterCache [floatParameterCacheCount].element = element;
			floatParameterCacheCount++;
		}
		
		public void AddApplyParameterCache (int parameter, int element) {
			if (applyParameterCacheCount >= applyParameterCache.Length) {
				BuffRun.SetRuntimeValuesArray (Mathf.Max (1, applyParameterCacheCount * 2), ref applyParameterCache);
			}
			applyParameterCache [applyParameterCacheCount].parameter = parameter;
			applyParameterCache [applyParameterCacheCount].element = element;
			applyParameterCacheCount++;
		}

		
		/*** Updater ***/
		public void DoUpdate (float time, IBuffTarget target, BuffComponent buffComponent) {
			// An element whose DoUpdate returns false is ended: DoEnd runs while its type is still
			// set, then the slot is freed, the lists are invalidated and the saved type is
			// reported. The loop continues, so several buffs can expire in one pass. n is read
			// once, so slots added by a resize during the callbacks are not visited this pass.
			int n = Buffs.Length, type;
			for (int i = 0; i < n; i++) {
				if (Buffs[i].type != 0 && !Buffs[i].DoUpdate (time, target)) {
					type = Buffs[i].type;
					Buffs[i].DoEnd (target);
					Buffs[i].type = 0;
					ResetCache ();
					BuffComponent.ActionRemoveBuffCached (buffComponent, type);
				}
			}
		}
		
		/// <summary>
		/// Uses the same end sequence as DoUpdate, driven by each element's DoFixedUpdate.
		/// </summary>
		public void DoFixedUpdate (float fixedTime, IBuffTarget target, BuffComponent buffComponent) {
			int n = Buffs.Length, type;
			for (int i = 0; i < n; i++) {
				if (Buffs[i].type != 0 && !Buffs[i].DoFixedUpdate (fixedTime, target)) {
					type = Buffs[i].type;
					Buffs[i].DoEnd (target);
					Buffs[i].type = 0;
					ResetCache ();
					BuffComponent.ActionRemoveBuffCached (buffComponent, type);
				}
			}
		}
		
		/*** Buffer/Gauge ***/
		public bool ModifyBoolParameter (IBuffTarget target, int parameterType, bool startValue) {
			bool result = startValue;
			// The target's own BuffComponent modifies the value first, and this array's buffs then
			// work on that result.
			BuffComponent buffComponent = target.buffComponent;
			if (buffComponent != null) {
				result = buffComponent.ModifyBoolParameter (parameterType, result);
			}
			return ModifyBoolParameter (parameterType, result);
		}

		/// <summary>
		/// Passes startValue through every bool entry that matches parameterType, in list order,
		/// with each buff receiving the previous result. With no matching buff, the start value
		/// comes back unchanged.
		/// </summary>
		public bool ModifyBoolParameter (int parameterType, bool startValue) {
			bool result = startValue;
			if (!cached) {
				SetCache ();
			}
			for (int i = 0; i < boolParameterCacheCount; i++) {
				if (parameterType == boolParameterCache [i].parameter) {
					result = Buffs [boolParameterCache [i].element].ModifyBoolParameter (parameterType, result);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Uses the same two-stage order as the bool overload: the component first, then this
		/// array, with owner passed through.
		/// </summary>
		public int ModifyIntParameter (IBuffTarget target, int parameterType, int startValue, IBuffTarget owner) {
			int result = startValue;
			BuffComponent buffComponent = target.buffComponent;
			if (buffComponent != null) {
				result = buffComponent.ModifyIntParameter (parameterType, result, owner);
			}
			return ModifyIntParameter (parameterType, result, owner);
		}
		
		/// <summary>
		/// Each matching int buff receives the running result, so their effects chain in list
		/// order.
		/// </summary>
		public int ModifyIntParameter (int parameterType, int startValue, IBuffTarget owner) {
			int result = startValue;
			if (!cached) {
				SetCache ();
			}
			for (int i = 0; i < intParameterCacheCount; i++) {
				if (parameterType == intParameterCache [i].parameter) {
					result = Buffs [intParameterCache [i].element].ModifyIntParameter (parameterType, result, owner);
				}
			}
			return result;
		}
		
		public float ModifyFloatParameter (IBuffTarget target, int parameterType, float startValue, IBuffTarget owner) {
			float result = startValue;
			BuffComponent buffComponent = target.buffComponent;
			if (buffComponent != null) {
				result = buffComponent.ModifyFloatParameter (parameterType, result, target, owner);
			}
			return ModifyFloatParameter (parameterType, result, target, owner);
		}

		/// <summary>
		/// Float buffs chain the same way. For a multiplier such as
		/// BuffAttackHit_KnockdownResistance, a start of 10 with two 0.5 buffs gives 10 × 0.5 × 0.5
		/// = 2.5.
		/// </summary>
		public float ModifyFloatParameter (int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			float result = startValue;
			if (!cached) {
				SetCache ();
			}
			for (int i = 0; i < floatParameterCacheCount; i++) {
				if (parameterType == floatParameterCache [i].parameter) {
					result = Buffs [floatParameterCache [i].element].ModifyFloatParameter (parameterType, result, target, owner);
				}
			}
			return result;
		}

		/// <summary>
		/// Batch form: for each float entry it checks the first size slots of parameterType and
		/// rewrites the matching startValue slots in place. A parameter id that appears twice in
		/// the array is modified in both slots. Both arrays need at least size entries.
		/// </summary>
		public void ModifyFloatParameter (ref int[] parameterType, ref float[] startValue, int size, IBuffTarget target, IBuffTarget owner) {
			if (!cached) {
				SetCache ();
			}
			int pt;
			
			for (int i = 0; i < floatParameterCacheCount; i++) {
				pt = floatParameterCache [i].parameter;
				for (int j = 0; j < size; j++) {
					if (parameterType[j] == pt) {
						startValue[j] = Buffs[floatParameterCache [i].element].ModifyFloatParameter (parameterType[j], startValue[j], target, owner);
					}
				}
			}
		}

		public void ApplyBuffs (int parameterType, BuffComponent target, IBuffTarget owner) {
			ApplyBuffs (parameterType, target, owner, 0);
		}

		public void ApplyBuffs (int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			// Calls at depth 2 or more return at once. The depth is passed to elements unchanged,
			// so only callers that pass a larger value move toward this limit.
			if (depth >= ApplyBuffsDepthMax) {
				return;
			}
			if (!cached) {
				SetCache ();
			}
			for (int i = 0; i < applyParameterCacheCount; i++) {
				if (parameterType == applyParameterCache [i].parameter) {
					Buffs [applyParameterCache [i].element].ApplyBuffs (parameterType, target, owner, depth);
				}
			}
		}
		
		/*** Buff ***/		
		public BuffElement GetBuffCached (int buffType) {
			// Returns the first element of that type, or null if there is none. A buffType of 0
			// matches the first free slot.
			for (int i = 0, n = Buffs.Length; i < n; i++) {
				if (Buffs [i].type == buffType) {
					return Buffs [i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Doubles the capacity (4 becomes 8, and an empty array becomes 1) and fills the new slots
		/// with fresh type-0 elements, so a free slot is available right afterwards.
		/// </summary>
		void ResizeBuffArray () {
			int capacity = Buffs.Length;
			BuffRun.SetRuntimeValuesArray (Mathf.Max (1, capacity * 2), ref Buffs);
			for (int i = capacity; i < Buffs.Length; i++) {
				Buffs [i] = new BuffElement ();
				Buffs [i].type = 0;
			}
		}
		
		/// <summary>
		/// Takes the first free slot, resets it to its type's defaults and invalidates the lists.
		/// Duplicate types are allowed. When no slot is free, the array grows, and the second scan
		/// finds the first new slot at the old capacity.
		/// </summary>
		public BuffElement AddBuffCached (int buffType, IBuffTarget target) {
			for (int i = 0, n = Buffs.Length; i < n; i++) {
				if (Buffs [i].type == 0) {
					Buffs [i].type = buffType;
					Buffs [i].SetRuntimeDefaults ();
					ResetCache ();
					return Buffs [i];
				}
			}
			ResizeBuffArray ();
			for (int i = 0, n = Buffs.Length; i < n; i++) {
				if (Buffs [i].type == 0) {
					Buffs [i].type = buffType;
					Buffs [i].SetRuntimeDefaults ();
					ResetCache ();
					return Buffs [i];
				}
			}
			return null;
		}
		
		public BuffElement AddUniqueBuffCached (int buffType, IBuffTarget target, out bool added) {
			// One pass records the first free slot and the first slot already holding buffType,
			// and stops once both are known.
			int emptyIndex = -1;
			int uniqueIndex = -1;
			added = false;
			int n = Buffs.Length;
			for (int i = 0; i < n; i++) {
				if (emptyIndex < 0 && Buffs [i].type == 0) {
					emptyIndex = i;
				}
				if (uniqueIndex < 0 && Buffs [i].type == buffType) {
					uniqueIndex = i;
				}
				if (emptyIndex >= 0 && uniqueIndex >= 0) {
					break;
				}
			}
			// If unique buff already exists return the unique buff element
			if (uniqueIndex >= 0) {
				// The existing element is returned without its defaults being reset, and added
				// stays false. The lists are still invalidated.
				ResetCache ();
				return Buffs [uniqueIndex];
			}
			// If unique buff does not exists but there is empty space, start the unique buff element
			if (emptyIndex >= 0) {
				added = true;
				Buffs [emptyIndex].type = buffType;
				Buffs [emptyIndex].SetRuntimeDefaults ();
				ResetCache ();
				return Buffs [emptyIndex];
			}
			// If there is no unique buff, nor empty space, resize the buff array
			ResizeBuffArray ();
			for (int i = 0, nn = Buffs.Length; i < nn; i++) {
				if (Buffs [i].type == 0) {
					added = true;
					Buffs [i].type = buffType;
					Buffs [i].SetRuntimeDefaults ();
					ResetCache ();
					return Buffs [i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Matches by reference, not by type, so only that exact element ends. A null element, or
		/// one already freed to type 0, does nothing.
		/// </summary>
		public void RemoveBuff (BuffElement buffElement, IBuffTarget target, BuffComponent buffComponent) {
			if (buffElement != null) {
				for (int i = Buffs.Length - 1; i >= 0; i--) {
					if (Buffs [i] == buffElement && Buffs [i].type != 0) {
						int type = Buffs [i].type;
						Buffs [i].DoEnd (target);
						Buffs [i].type = 0;
						ResetCache ();
						BuffComponent.ActionRemoveBuffCached (buffComponent, type);
					}
				}
			}
		}
		
		/// <summary>
		/// Ends every element of buffType, scanning from the end. Each removal is reported
		/// separately, so two stacked copies produce two notifications.
		/// </summary>
		public void RemoveBuffCached (int buffType, IBuffTarget target, BuffComponent buffComponent) {
			for (int i = Buffs.Length - 1; i >= 0; i--) {
				if (Buffs [i].type == buffType) {
					Buffs [i].DoEnd (target);
					Buffs [i].type = 0;
					ResetCache ();
					BuffComponent.ActionRemoveBuffCached (buffComponent, buffType);
				}
			}
		}

		/// <summary>
		/// Ends every live slot in reverse order. The array keeps its length, with all slots free.
		/// </summary>
		public void RemoveAllBuffCached (IBuffTarget target, BuffComponent buffComponent) {
			for (int i = Buffs.Length - 1; i >= 0; i--) {
				if (Buffs [i].type != 0) {
					int type = Buffs [i].type;
					Buffs [i].DoEnd (target);
					Buffs [i].type = 0;
					ResetCache ();
					BuffComponent.ActionRemoveBuffCached (buffComponent, type);
				}
			}
		}
		
		/// <summary>
		/// True when any buff in this array sets the bool parameter mapped from the tag. The start
		/// value is false, and unlike the target overload, no BuffComponent is consulted.
		/// </summary>
		public bool WithTag (int buffTag) {
			return ModifyBoolParameter (TagManager.GetBuffParameterTypeFromTagId (buffTag), false);
		}
	}
}
