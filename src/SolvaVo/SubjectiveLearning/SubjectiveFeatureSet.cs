/*
 * Ordered list of features; feature i receives row i of the learned scores.
 */
using System;
using System.Collections.Generic;

namespace SolvaVo.SubjectiveLearning
{
	[Serializable]
	public class SubjectiveFeatureSet
	{
		public List<SubjectiveFeature> features = new List<SubjectiveFeature>();
	}
}
