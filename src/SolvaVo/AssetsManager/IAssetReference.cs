using System;

namespace SolvaVo.AssetsManager
{
    /// <summary>
    /// A serialized reference to an asset of type T that loads and unloads it on request.
    /// </summary>
    public interface IAssetReference<T> where T : UnityEngine.Object
    {
        void LoadAsync(Action<T> loadedAction);
        void UnloadAsync(Action unloadedAction);
        bool IsValid();
    }
}
