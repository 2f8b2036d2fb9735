/*
 * Rolls random animator parameters each time IdleAnimEnd is called and copies every rolled value
 * to the Connected animators so they pick the same variant. Parameter names are hashed once in
 * OnEnable through Init. The float and int subclasses each roll within their configured range and
 * write the value by hash.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SolvaVo.FreeBlades
{
	[RequireComponent(typeof(Animator))]
	public class AnimatorRandomIdleAnimEnd : MonoBehaviour
	{
#region classes/structs/enums
		/// <summary>
		/// Base for a named animator parameter; Init must run before any setter, since all setters
		/// use nameHash rather than name.
		/// </summary>
		[Serializable]
		public abstract class RandomParameter
		{
			[Tooltip("nazwa parametru")]
			public string name;
			protected int nameHash;

			public abstract void SetRandomParameter(Animator animator);

			public void Init()
			{
				nameHash = Animator.StringToHash(name);
			}
		}
		
		[Serializable]
		public class RandomFloatParameter : RandomParameter
		{
			[Tooltip("od tej liczby losuje (włącznie)")]
			public float begin;

			[Tooltip("do tej liczby losuje (włącznie)")]
			public float end;
			
			public override void SetRandomParameter(Animator animator)
			{
				// Unity's float Random.Range includes both ends, matching the tooltips.
				animator.SetFloat(nameHash, Random.Range(begin, end));
			}

			public float SetRandomFloat(Animator animator)
			{
				float value = Random.Range(begin, end);
				animator.SetFloat(nameHash, value);
				return value;
			}

			public void SetFloat(Animator animator, float value)
			{
				animator.SetFloat(nameHash, value);
			}
		}
		
		[Serializable]
		public class RandomIntParameter : RandomParameter
		{
			[Tooltip("od tej liczby losuje (włącznie)")]
			public int begin;

			[Tooltip("do tej liczby losuje (wyłącznie)")]
			public int end;
			
			public override void SetRandomParameter(Animator animator)
			{
				// Unity's integer Random.Range excludes end: begin 0 and end 3 yield 0, 1 or 2.
				animator.SetInteger(nameHash, Random.Range(begin, end));
			}
			
			public int SetRandomInt(Animator animator)
			{
				int value = Random.Range(begin, end);
				animator.SetInteger(nameHash, value);
				return value;
			}

			public void SetInt(Animator animator, int value)
			{
				animator.SetInteger(nameHash, value);
			}
		}
#endregion

#region fields`n`properties
		private Animator animator_;
		/// <summary>
		/// Looks up the Animator once and caches it; RequireComponent keeps one on the object.
		/// </summary>
		private Animator animator => animator_ == null ? animator_ = GetComponent<Animator>() : animator_;

		[Tooltip("Losowe parametry float od 0 do 1")]
		public RandomFloatParameter[] floatParameters;

		[Tooltip("Losowe parametry int dla danych przedziałów")]
		public RandomIntParameter[] intParameters;
		
		public Animator[] Connected;
#endregion

#region unity methods
		private void OnEnable()
		{
			for (int i = 0, len = floatParameters.Length; i < len; ++i)
			{
				floatParameters[i].Init();
			}
			
			for (int i = 0, len = intParameters.Length; i < len; ++i)
			{
				intParameters[i].Init();
			}
		}
#endregion

#region public methods
		public void IdleAnimEnd()
		{
			// A disabled component rolls nothing, even when the event still reaches it.
			if (!enabled)
			{
				return;
			}

			for (int i = 0, len = floatParameters.Length; i < len; ++i)
			{
				// Each parameter is rolled once and that value is shared with all Connected
				// animators, so the main and linked animators always receive identical values.
				float value = floatParameters[i].SetRandomFloat(animator);
				if (Connected != null)
				{
					for (int j = 0; j < Connected.Length; j++)
					{
						floatParameters[i].SetFloat(Connected[j], value);
					}
				}
			}
			
			for (int i = 0, len = intParameters.Length; i < len; ++i)
			{
				int value = intParameters[i].SetRandomInt(animator);
				if (Connected != null)
				{
					for (int j = 0; j < Connected.Length; j++)
					{
						intParameters[i].SetInt(Connected[j], value);
					}
				}
			}
		}
#endregion
	}
}
