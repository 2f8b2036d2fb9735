/*
 * A named feature with a learned score; sorting orders features by descending score, so the
 * highest comes first.
 */
using System;
using UnityEngine;

namespace SolvaVo.SubjectiveLearning
{
	[Serializable]
	public class SubjectiveFeature : IComparable<SubjectiveFeature>
	{
		public string name = "Feature";
		public float value = 0;

		public bool IsValid() {
			return !string.IsNullOrEmpty(name);
		}

		public int CompareTo(SubjectiveFeature other) {
			if (value == other.value) {
				return 0;
			}
			if (value > other.value) {
				return -1;
			}
			return 1;
		}
	}
}
