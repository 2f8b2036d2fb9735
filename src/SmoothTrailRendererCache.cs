/*
 * Hands out reusable arrays keyed by length. Each array is created on first request and the same
 * instance is returned afterwards, so every renderer asking for a given size shares one array per
 * kind. The three edge-position arrays hold one entry per ring-buffer slot and are shared by all
 * renderers; a renderer fills and reads them within a single CreateMesh call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmoothTrailRendererCache {

	static Dictionary<int, Vector3[]> verticesArrayDictionary = new Dictionary<int, Vector3[]>();
	static Dictionary<int, int[]> trianglesArrayDictionary = new Dictionary<int, int[]>();
	static Dictionary<int, Vector2[]> uvArrayDictionary = new Dictionary<int, Vector2[]>();
	static Dictionary<int, Vector3[]> normalsArrayDictionary = new Dictionary<int, Vector3[]>();
	static Dictionary<int, Color[]> colorsArrayDictionary = new Dictionary<int, Color[]>();
	/// <summary>
	/// Indexed by ring slot rather than by vertex, hence trailSize_ entries.
	/// </summary>
	static Vector3[] positionUpArray = new Vector3[SmoothTrailRenderer.trailSize_];
	static Vector3[] positionLeftArray = new Vector3[SmoothTrailRenderer.trailSize_];
	static Vector3[] positionRightArray = new Vector3[SmoothTrailRenderer.trailSize_];

	public static void Clear () {
	}

	/// <summary>
	/// Example: two renderers with trailNumberMax_ 32 both receive the same 64-element array.
	/// </summary>
	public static Vector3[] GetVerticesArray (int size) {
		Vector3[] array;

		if (verticesArrayDictionary.TryGetValue(size, out array)) {
			return array;
		}

		array = new Vector3[size];
		verticesArrayDictionary[size] = array;
		return array;
	}

	/// <summary>
	/// Only Initialize requests this, and it fills the array with the same quad-strip indices for
	/// equal sizes.
	/// </summary>
	public static int[] GetTrianglesArray (int size) {
		int[] array;

		if (trianglesArrayDictionary.TryGetValue(size, out array)) {
			return array;
		}

		array = new int[size];
		trianglesArrayDictionary[size] = array;
		return array;
	}

	public static Vector2[] GetUvArray (int size) {
		Vector2[] array;

		if (uvArrayDictionary.TryGetValue(size, out array)) {
			return array;
		}

		array = new Vector2[size];
		uvArrayDictionary[size] = array;
		return array;
	}

	public static Vector3[] GetNormalsArray (int size) {
		Vector3[] array;

		if (normalsArrayDictionary.TryGetValue(size, out array)) {
			return array;
		}

		array = new Vector3[size];
		normalsArrayDictionary[size] = array;
		return array;
	}

	public static Color[] GetColorsArray (int size) {
		Color[] array;

		if (colorsArrayDictionary.TryGetValue(size, out array)) {
			return array;
		}

		array = new Color[size];
		colorsArrayDictionary[size] = array;
		return array;
	}

	public static Vector3[] GetPositionUpArray () {
		return positionUpArray;
	}

	public static Vector3[] GetPositionLeftArray () {
		return positionLeftArray;
	}

	public static Vector3[] GetPositionRightArray () {
		return positionRightArray;
	}
}
