/*
 * Wraps Unity's SceneManager and Resources behind one static entry point, and answers lookups from
 * a key-to-object dictionary and a set of in-progress keys that every caller shares. Before a
 * scene load or unload is started, SceneManagerExtension is notified so listeners see the change
 * before Unity begins it. The done and progress helpers accept a null operation, which reads as
 * finished with zero progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolvaVo.AssetsManager
{
	public class AssetManager
	{
		static bool isInitialized = false;
		static Dictionary<string, UnityEngine.Object> loadedObjects = new Dictionary<string, UnityEngine.Object>();
		static HashSet<string> loadingObjects = new HashSet<string>();

		/// <summary>
		/// Sets the flag and then runs the callback synchronously, before Initialize returns; a
		/// null callback is skipped.
		/// </summary>
		public static void Initialize(Action initializedAction)
		{
			isInitialized = true;
			initializedAction?.Invoke();
		}

		#region Scene

		public static AsyncOperation LoadSceneAsync(string key, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				// Single mode replaces every open scene, so each scene open at call time is
				// reported as unloading before the new load is announced.
				int scenesCount = SceneManager.sceneCount;
				for (int i = 0; i < scenesCount; i++)
				{
					Scene scene = SceneManager.GetSceneAt(i);
					SceneManagerExtension.SceneStartUnloadInternal(scene);
				}
			}

			// Listeners are told about the load before Unity starts it, after any unload notices
			// from the loop above.
			SceneManagerExtension.SceneStartLoadInternal(key, mode);
			return SceneManager.LoadSceneAsync(key, mode);
		}

		public static bool IsLoadSceneDone(AsyncOperation asyncOperation)
		{
			// A null operation counts as done, so a loop polling this check ends instead of
			// waiting forever.
			return asyncOperation == null ? true : asyncOperation.isDone;
		}

		public static float GetLoadSceneProgress(AsyncOperation asyncOperation)
		{
			if (asyncOperation != null)
				return asyncOperation.progress;
			else
				return 0;
		}

		/// <summary>
		/// As with loading, the unload is announced before Unity starts it.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			SceneManagerExtension.SceneStartUnloadInternal(scene);
			return SceneManager.UnloadSceneAsync(scene);
		}

		public static bool IsUnloadSceneDone(AsyncOperation asyncOperation)
		{
			return asyncOperation == null ? true : asyncOperation.isDone;
		}

		public static float GetUnloadSceneProgress(AsyncOperation asyncOperation)
		{
			if (asyncOperation != null)
				return asyncOperation.progress;
			else
				return 0;
		}

		#endregion

		#region Objects

		public static void LoadObjectAsync<T>(string key, Action<string, T> loadedAction) where T : UnityEngine.Object
		{

		}

		public static T LoadObject<T>(string key) where T : UnityEngine.Object
		{
			return null;
		}

		/// <summary>
		/// Unity's overloaded != treats a destroyed object as null, so a stored entry whose object
		/// was destroyed also reads as not loaded.
		/// </summary>
		public static bool IsLoadedObject(string key)
		{
			// Jeżeli nie mamy zapisanego takiego klucza, to też zwracamy false
			// (czyli traktujemy to jako asset niewczytany).
			if (!loadedObjects.TryGetValue(key, out UnityEngine.Object obj))
				return false;

			// Jeśli jest, ale jest null, to też uznajemy, że niewczytany.
			// (bo zapisany slot jest pusty)
			return obj != null;
		}

		public static bool IsLoadingObject(string key)
		{
			return loadingObjects.Contains(key);
		}

		public static UnityEngine.Object GetLoadedObject(string key)
		{
			// Dictionary lookups throw on a null key, so null is rejected here first, and empty is
			// rejected with it.
			if (string.IsNullOrEmpty(key)) return null;
			// Unlike IsLoadedObject, this returns whatever is stored, even a null or destroyed
			// entry.
			if (loadedObjects.TryGetValue(key, out var obj)) return obj;
			return null;
		}

		public static void UnloadObject<T>(string key) where T : UnityEngine.Object
		{

		}

		public static void UnloadObjectAsync<T>(string key, Action<string> unloadedAction) where T : UnityEngine.Object
		{
			// The callback runs synchronously with the same key it was given.
			unloadedAction?.Invoke(key);
		}

		/// <summary>
		/// Keys are handled one at a time, in list order; a null list throws when the foreach
		/// starts.
		/// </summary>
		public static void UnloadObject<T>(List<string> keys) where T : UnityEngine.Object
		{
			foreach (string key in keys)
			{
				UnloadObject<T>(key);
			}
		}

		public static UnityEngine.Object ResourcesLoad(string path)
		{
			// Passing typeof(UnityEngine.Object) lets an asset of any type at that path match.
			return ResourcesLoad(path, typeof(UnityEngine.Object));
		}

		public static UnityEngine.Object ResourcesLoad(string path, Type systemTypeInstance)
		{
			// Resources.Load resolves the path relative to a Resources folder, without a file
			// extension, and returns null when nothing matches.
			return Resources.Load(path, systemTypeInstance);
		}

		public static IEnumerator LoadAssetCoroutine<TUnityResource>(string key)
		where TUnityResource : UnityEngine.Object
		{
			return null;
		}

		#endregion
	}
}
