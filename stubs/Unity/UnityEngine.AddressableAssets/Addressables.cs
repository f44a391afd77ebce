// Stand-in for Unity's Addressables: a key is a path under the project root (the folder above
// Application.dataPath). TextAsset keys read the file; GameObject keys read a prefab file where there is
// one (at the key, or the key plus ".prefab") and give a blank prefab otherwise; Sprite, AudioClip,
// SpriteAtlas and other asset keys give blank placeholders, since the game's art and sound are not in the
// repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static string FullPath(string key) => Path.Combine(Path.GetDirectoryName(Application.dataPath), key);

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            string path = FullPath(key.ToString());
            string name = Path.GetFileNameWithoutExtension(key.ToString());
            if (typeof(T) == typeof(TextAsset))
            {
                bool exists = File.Exists(path);
                object text = exists ? new TextAsset(File.ReadAllText(path)) { name = name } : null;
                return new AsyncOperationHandle<T>((T)text, exists);
            }
            if (typeof(T) == typeof(GameObject))
            {
                // An address may leave out the file's extension.
                if (!File.Exists(path) && File.Exists(path + ".prefab")) path += ".prefab";
                object prefab = File.Exists(path) ? BlankPrefab.Load(path) : BlankPrefab.Create(name);
                return new AsyncOperationHandle<T>((T)prefab, true);
            }
            var asset = (Object)Activator.CreateInstance(typeof(T));
            asset.name = key.ToString();
            return new AsyncOperationHandle<T>((T)(object)asset, true);
        }

        /// <summary>Answers whether the key exists: a file at the key's path, with or without an extension.</summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key)
        {
            string path = FullPath(key.ToString());
            string folder = Path.GetDirectoryName(path);
            bool exists = File.Exists(path) || (Directory.Exists(folder) &&
                Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any());
            IList<IResourceLocation> locations = exists ? new IResourceLocation[] { new Location(key.ToString()) } : Array.Empty<IResourceLocation>();
            return new AsyncOperationHandle<IList<IResourceLocation>>(locations, true);
        }

        public static void Release(AsyncOperationHandle handle) { }

        public static void Release<T>(AsyncOperationHandle<T> handle) { }

        private class Location : IResourceLocation
        {
            public Location(string key) { PrimaryKey = key; }
            public string PrimaryKey { get; }
        }
    }
}
