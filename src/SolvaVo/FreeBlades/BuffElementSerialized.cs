/*
 * Snapshots a buff element's type and its bool, int, float and string arrays into a serializable
 * object. Serialize is a wrapper around the constructor.
 */
using System;

namespace SolvaVo.FreeBlades {
	[System.Serializable]
	public class BuffElementSerialized {
		public int type;
		public bool[] b;
		public int[] i;
		public float[] f;
		public string[] s;
		
		/// <summary>
		/// The fields start null, so each non-null source array gets a fresh array of equal length
		/// with its contents copied, which keeps later changes to the element out of the snapshot.
		/// A null source stays null. The color, vector, GameObject and object arrays are not
		/// copied.
		/// </summary>
		public BuffElementSerialized (BuffElement copy) {
			type = copy.type;
			if (copy.b != null) {
				if (b == null || b.Length != copy.b.Length) {
					b = new bool[copy.b.Length];
				}
				if (b != null && b.Length > 0) {
					Array.Copy (copy.b, b, b.Length);
				}
			} else {
				b = null;
			}
			if (copy.i != null) {
				if (i == null || i.Length != copy.i.Length) {
					i = new int[copy.i.Length];
				}
				if (i != null && i.Length > 0) {
					Array.Copy (copy.i, i, i.Length);
				}
			} else {
				i = null;
			}
			if (copy.f != null) {
				if (f == null || f.Length != copy.f.Length) {
					f = new float[copy.f.Length];
				}
				if (f != null && f.Length > 0) {
					Array.Copy (copy.f, f, f.Length);
				}
			} else {
				f = null;
			}
			if (copy.s != null) {
				if (s == null || s.Length != copy.s.Length) {
					s = new string[copy.s.Length];
				}
				if (s != null && s.Length > 0) {
					Array.Copy (copy.s, s, s.Length);
				}
			} else {
				s = null;
			}
		}
		
		public static BuffElementSerialized Serialize (BuffElement buffElement) {
			return new BuffElementSerialized (buffElement);
		}
	}
}
