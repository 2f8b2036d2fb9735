/*
 * Binary-saved asset holding a shared mesh. It also declares a nested layer type that pairs a
 * material index with a Channel, which defaults to Red.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Optimized mesh")]
[PreferBinarySerialization]
public class OptimizedMesh : ScriptableObject
{
	public Mesh SharedMesh;

	[Serializable]
	public class OptimizedMeshLayer{
		public int MaterialId;
		public Channel Channel = Channel.Red;
    }
	public enum Channel{
		Black, Red, Green, Blue, Source
    }
}
