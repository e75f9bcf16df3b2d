// Stand-in for the Unity engine (UnityEngine): AssetBundle, AssetBundleRequest and
// AssetBundleManifest. A bundle file here is a zip archive of the asset files, each entry named by
// its asset path (for example "assets/tables/item.txt"); text and data load for real, an entry of
// another kind (prefab, model, texture, sound) as a blank placeholder. A bundle that holds assets
// has only those (another loads as null, as in Unity); every asset of one that holds none (no art
// here) or whose bytes are no zip loads as a blank placeholder. The manifest is an entry named
// "AssetBundleManifest" with one line per bundle: name, hash, then the names it depends on.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();
		AssetBundle() { }

		internal static AssetBundle FromBytes(byte[] data, string bundleName)
		{
			var bundle = new AssetBundle { name = bundleName };
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (var s = e.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); bundle.m_files[e.FullName.ToLowerInvariant()] = m.ToArray(); }
					}
			}
			catch (InvalidDataException) { }
			return bundle;
		}

		// Unity finds an asset by its whole path or by its file name, with or without the extension.
		string Find(string assetName)
		{
			string n = assetName.ToLowerInvariant();
			return m_files.Keys.FirstOrDefault(k => k == n) ?? m_files.Keys.FirstOrDefault(k => Path.GetFileName(k) == n || Path.GetFileNameWithoutExtension(k) == n);
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		Object LoadAsset(string name, Type type)
		{
			string key = Find(name);
			string title = Path.GetFileNameWithoutExtension(name);
			if (type == typeof(AssetBundleManifest)) return new AssetBundleManifest(key == null ? "" : Encoding.UTF8.GetString(m_files[key])) { name = title };
			if (typeof(TextAsset).IsAssignableFrom(type) || (type == typeof(Object) && key != null && !key.EndsWith(".prefab")))
				return key == null ? null : new TextAsset(m_files[key]) { name = title };
			return key == null && m_files.Count > 0 ? null : Placeholder.Create(type, title);
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true }; }
		public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
		Object[] LoadAllAssets(Type type) { return m_files.Keys.Select(k => LoadAsset(k, type)).Where(o => o != null).ToArray(); }
		public void Unload(bool unloadAllLoadedObjects) { m_files.Clear(); }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public sealed class AssetBundleManifest : Object
	{
		readonly Dictionary<string, KeyValuePair<Hash128, string[]>> m_bundles = new Dictionary<string, KeyValuePair<Hash128, string[]>>();
		AssetBundleManifest() { }
		internal AssetBundleManifest(string text)
		{
			foreach (string line in text.Split('\n'))
			{
				string[] f = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length >= 2) m_bundles[f[0]] = new KeyValuePair<Hash128, string[]>(new Hash128(f[1]), f.Skip(2).ToArray());
			}
		}
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			KeyValuePair<Hash128, string[]> b;
			return m_bundles.TryGetValue(assetBundleName, out b) ? b.Key : new Hash128();
		}
		string[] GetDirectDependencies(string assetBundleName)
		{
			KeyValuePair<Hash128, string[]> b;
			return m_bundles.TryGetValue(assetBundleName, out b) ? b.Value : new string[0];
		}
		public string[] GetAllDependencies(string assetBundleName)
		{
			var all = new List<string>();
			var todo = new Queue<string>(GetDirectDependencies(assetBundleName));
			while (todo.Count > 0)
			{
				string d = todo.Dequeue();
				if (all.Contains(d)) continue;
				all.Add(d);
				foreach (string n in GetDirectDependencies(d)) todo.Enqueue(n);
			}
			return all.ToArray();
		}
	}
}
