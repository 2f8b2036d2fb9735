/*
 * Serializable wrappers around a Unity asset that is assigned directly in a field, giving it a
 * load, unload and validity API. Load returns the held asset, and LoadAsync passes it to its
 * callback at once, before returning. Unloads report completion at once as well. The wrappers send
 * validity and loaded checks to the static AssetReference helpers, and both checks come down to a
 * Unity null test. The network variants keep an assetId string beside the asset and expose a
 * smaller set of members.
 */
using System;
using UnityEngine;

namespace SolvaVo.AssetsManager
{
	public class AssetReference
	{
		/// <summary>
		/// The callback runs on the caller's thread before LoadAsync returns, and gets the asset as
		/// passed, null included.
		/// </summary>
		public static void LoadAsync<T>(Action<T> loadedAction, T asset) where T : UnityEngine.Object
		{
			loadedAction?.Invoke(asset);
		}

		public static T Object<T>(T asset) where T : UnityEngine.Object
		{
			return asset;
		}

		public static void UnloadAsync<T>(Action unloadedAction) where T : UnityEngine.Object
		{
			unloadedAction?.Invoke();
		}

		public static T Load<T>(T asset) where T : UnityEngine.Object
		{
			return asset;
		}

		public static void Unload<T>() where T : UnityEngine.Object
		{

		}

		/// <summary>
		/// IsValid and IsLoaded use the same test, so they always agree; Unity's overloaded !=
		/// makes a destroyed asset fail both.
		/// </summary>
		public static bool IsValid<T>(T asset) where T : UnityEngine.Object
		{
			return asset != null;
		}

		public static bool IsLoaded<T>(T asset) where T : UnityEngine.Object
		{
			return asset != null;
		}
	}

	/// <summary>
	/// The public asset field is serialized by Unity, so it is usually assigned in the inspector.
	/// Every accessor here returns that one reference.
	/// </summary>
	[Serializable]
	public class GameObjectAssetReference : IAssetReference<GameObject>
	{
		public GameObject asset;

		public GameObject GameObject()
		{
			return AssetReference.Object(asset);
		}

		/// <summary>
		/// Instantiates the result of Load() under the given parent. Unity's Instantiate rejects a
		/// null original, so asset must be set first. The as-cast yields null rather than throwing
		/// if the clone is not a GameObject.
		/// </summary>
		public GameObject InstantiatePrefab(Transform transform)
		{
			return UnityEngine.Object.Instantiate(Load(), transform) as GameObject;
		}

		/// <summary>
		/// The callback fires immediately with the current field value, even if that value is null.
		/// </summary>
		public void LoadAsync(System.Action<GameObject> loadedAction)
		{
			loadedAction?.Invoke(asset);
		}

		public void UnloadAsync(System.Action unloadedAction)
		{
			unloadedAction?.Invoke();
		}

		public GameObject Load()
		{
			return asset;
		}

		public void Unload()
		{

		}

		public bool IsValid()
		{
			return AssetReference.IsValid(asset);
		}

		public bool IsLoaded()
		{
			return AssetReference.IsLoaded(asset);
		}
	}

	/// <summary>
	/// Follows the same synchronous pattern as the GameObject wrapper, but has no instantiate
	/// helper.
	/// </summary>
	[Serializable]
	public class SpriteAssetReference : IAssetReference<Sprite>
	{
		public Sprite asset;

		public void LoadAsync(System.Action<Sprite> loadedAction)
		{
			loadedAction?.Invoke(asset);
		}

		public void UnloadAsync(System.Action unloadedAction)
		{
			unloadedAction?.Invoke();
		}



		public Sprite Load()
		{
			return asset;
		}

		public void Unload()
		{

		}

		public bool IsValid()
		{
			return AssetReference.IsValid(asset);
		}

		public bool IsLoaded()
		{
			return AssetReference.IsLoaded(asset);
		}


		public Sprite Sprite()
		{
			return AssetReference.Object(asset);
		}
	}

	/// <summary>
	/// Same pattern as the other wrappers; Mesh() and Load() return the same field.
	/// </summary>
	[Serializable]
	public class MeshAssetReference : IAssetReference<Mesh>
	{
		public Mesh asset;

		public void LoadAsync(System.Action<Mesh> loadedAction)
		{
			loadedAction?.Invoke(asset);
		}

		public void UnloadAsync(System.Action unloadedAction)
		{
			unloadedAction?.Invoke();
		}


		public Mesh Load()
		{
			return asset;
		}

		public void Unload()
		{

		}

		public bool IsValid()
		{
			return AssetReference.IsValid(asset);
		}

		public bool IsLoaded()
		{
			return AssetReference.IsLoaded(asset);
		}

		public Mesh Mesh()
		{
			return AssetReference.Object(asset);
		}
	}

	/// <summary>
	/// Same pattern; Material() returns the serialized field unchanged.
	/// </summary>
	[Serializable]
	public class MaterialAssetReference : IAssetReference<Material>
	{
		public Material asset;

		public void LoadAsync(System.Action<Material> loadedAction)
		{
			loadedAction?.Invoke(asset);
		}

		public void UnloadAsync(System.Action unloadedAction)
		{
			unloadedAction?.Invoke();
		}


		public Material Load()
		{
			return asset;
		}

		public void Unload()
		{

		}

		public bool IsValid()
		{
			return AssetReference.IsValid(asset);
		}

		public bool IsLoaded()
		{
			return AssetReference.IsLoaded(asset);
		}

		public Material Material()
		{
			return AssetReference.Object(asset);
		}
	}

	/// <summary>
	/// Same pattern; IsValid and IsLoaded give the same answer for the held texture.
	/// </summary>
	[Serializable]
	public class Texture2DAssetReference : IAssetReference<Texture2D>
	{
		public Texture2D asset;

		public void LoadAsync(System.Action<Texture2D> loadedAction)
		{
			loadedAction?.Invoke(asset);
		}

		public void UnloadAsync(System.Action unloadedAction)
		{
			unloadedAction?.Invoke();
		}


		public Texture2D Load()
		{
			return asset;
		}

		public void Unload()
		{

		}

		public bool IsValid()
		{
			return AssetReference.IsValid(asset);
		}

		public bool IsLoaded()
		{
			return AssetReference.IsLoaded(asset);
		}

		public Texture2D Texture2D()
		{
			return AssetReference.Object(asset);
		}
	}

	/// <summary>
	/// A marker attribute with no members, so only its presence carries meaning. It may be placed
	/// on fields and properties, and more than once on the same member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class EditorAssetDropZoneAttribute : System.Attribute { }

	public class NetworkAssetReference { }

	[Serializable]
	public class NetworkGameObjectAssetReference : IAssetReference<GameObject>
	{
		public GameObject asset;
		/// <summary>
		/// assetId is serialized separately from asset, and no code here checks that the two refer
		/// to the same thing.
		/// </summary>
		[Tooltip("assetId dla obiektu spawnowanego")]
		[SerializeField] public string assetId;

		public GameObject GameObject() => AssetReference.Object(asset);
		/// <summary>
		/// These members route through the static helpers instead of touching the field directly,
		/// so the callbacks still fire synchronously.
		/// </summary>
		public void LoadAsync(System.Action<GameObject> loadedAction) => AssetReference.LoadAsync(loadedAction, asset);
		public void UnloadAsync(System.Action unloadedAction) => AssetReference.UnloadAsync<GameObject>(unloadedAction);
		public bool IsValid() => AssetReference.IsValid(asset);
	}

	/// <summary>
	/// Because the AssetReference helpers require UnityEngine.Object, SFXManagerClip must derive
	/// from it for this wrapper to compile.
	/// </summary>
	[Serializable]
	public class NetworkAudioClipAssetReference : IAssetReference<SFXManagerClip>
	{
		public SFXManagerClip asset;
		[Tooltip("assetId dla obiektu spawnowanego")]
		[SerializeField] public string assetId;

		public SFXManagerClip SFXManagerClip() => AssetReference.Object(asset);
		public void LoadAsync(System.Action<SFXManagerClip> loadedAction) => AssetReference.LoadAsync(loadedAction, asset);
		public void UnloadAsync(System.Action unloadedAction) => AssetReference.UnloadAsync<SFXManagerClip>(unloadedAction);
		public bool IsValid() => AssetReference.IsValid(asset);
	}
}
