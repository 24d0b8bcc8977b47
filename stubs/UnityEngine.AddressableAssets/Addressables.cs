// Stand-in for UnityEngine.AddressableAssets.Addressables (Addressables package): LoadAssetAsync looks the key
// up in a catalog the host fills with Host.AddAddressable and completes at once; an unknown key (or an asset
// of another type) fails with a null Result. Host.Reset empties the catalog.
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        internal static readonly Dictionary<string, object> Catalog = new Dictionary<string, object>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks() => EngineLoop.Reset += Catalog.Clear;

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            if (key != null && Catalog.TryGetValue(key.ToString(), out object asset) && asset is TObject found)
                return new AsyncOperationHandle<TObject>(AsyncOperationStatus.Succeeded, found);
            return new AsyncOperationHandle<TObject>(AsyncOperationStatus.Failed, default);
        }

        // The catalog keeps its assets: nothing is unloaded.
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        public static void AddAddressable(string key, object asset) => AddressableAssets.Addressables.Catalog[key] = asset;
    }
}
