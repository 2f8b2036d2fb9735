/*
 * Static helpers that send preload, initialize and destroy calls to the IInitializer component on
 * a GameObject. Destroy and SynchronizeDestroy fall back to PreloadManager.Destroy when no live
 * component is found. Each method returns true only when the call reached the component. A null
 * GameObject does nothing and returns false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class InitializerUtils
	{
		public static bool Preload(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return false;
			}

			IInitializer _interface = gameObject.GetComponent<IInitializer>();
			if (IsValid(_interface))
			{
				_interface.Preload();
				return true;
			}
			else
			{
				return false;
			}
		}

		public static bool Initialize(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return false;
			}

			IInitializer _interface = gameObject.GetComponent<IInitializer>();
			if (IsValid(_interface))
			{
				_interface.Initialize();
				return true;
			}
			else
			{
				return false;
			}
		}

		public static bool Destroy(GameObject gameObject, bool immediate = false)
		{
			if (gameObject == null)
			{
				return false;
			}

			IInitializer _interface = gameObject.GetComponent<IInitializer>();
			if (IsValid(_interface))
			{
				_interface.DestroyGameObject(immediate);
				return true;
			}
			else
			{
				// The object is still destroyed here, but false reports that it did not go through
				// the IInitializer path.
				PreloadManager.Destroy(gameObject, immediate);
				return false;
			}
		}

		public static bool SynchronizeDestroy(GameObject gameObject, bool immediate)
		{
			if (gameObject == null)
			{
				return false;
			}

			IInitializer _interface = gameObject.GetComponent<IInitializer>();
			if (IsValid(_interface))
			{
				_interface.SynchronizeDestroyGameObject(immediate);
				return true;
			}
			else
			{
				PreloadManager.Destroy(gameObject, immediate);
				return false;
			}
		}

		public static bool IsValid(IInitializer _interface)
		{
			// The cast to Component uses Unity's overloaded null check, so a component that is
			// destroyed but still referenced counts as invalid even though the interface reference
			// is not null.
			return _interface != null && ((Component)_interface) != null;
		}

		/// <summary>
		/// Once a Release has succeeded, IsReleasedOnce stays set and later calls only release,
		/// ignoring the result. Before that, a failed Release falls back to destroying the object.
		/// </summary>
		public static void PreloadManagerRelease(IInitializer initializer, GameObject gameObject, bool immediate)
		{
			if (initializer.IsReleasedOnce)
			{
				PreloadManager.Release(gameObject, immediate);
				return;
			}

			if (PreloadManager.Release(gameObject, immediate))
			{
				initializer.IsReleasedOnce = true;
			}
			else
			{
				PreloadManager.Destroy(gameObject, immediate);
			}
		}
	}
}
