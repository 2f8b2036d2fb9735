/*
 * Asset, created from the Menu/Menu Config menu entry, that holds an array of names.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades{
	[CreateAssetMenu (menuName = "Menu/Menu Config")]
	public class MenuConfig : ScriptableObject{

		public string[] names;
	}
}
