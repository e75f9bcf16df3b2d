/*
 * Loads and unloads Unity asset bundles with reference counts, using coroutines run on this
 * MonoBehaviour. A load first waits for the Unity cache and fetches the manifest once. It then
 * reads the bundle from the cache or downloads it, keyed by the manifest hash. Before the download
 * starts it registers an entry, so a concurrent request for the same path waits on that entry
 * rather than downloading again. Each successful load adds one reference to the bundle and to each
 * dependency the manifest lists, and unloading releases the same chain. A separate list tracks the
 * bundles needed by the player's characters and swaps them by set difference.
 */
namespace Assets.Scripts.Managers.AssetBundleFeature
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;
    using LANRIVEX.Task;

    public class AssetBundleManager : MonoBehaviour
    {
        /// <summary>
        /// Name of the asset that LoadManifest reads out of the manifest bundle.
        /// </summary>
        public const string ManifestAssetName = "AssetBundleManifest";

        /// <summary>
        /// Set by LoadManifest and cleared by UnloadManifest; the load paths fetch it lazily when
        /// it is null.
        /// </summary>
        public AssetBundleManifest Manifest { get; private set; }
        /// <summary>
        /// Set once initialize has finished waiting for the cache, so LoadAssetBundleInternal does
        /// not repeat that setup.
        /// </summary>
        private bool m_initialized;

        /// <summary>
        /// Keyed by the path exactly as the caller passed it, while URIs and manifest lookups use
        /// the lower-cased form, so differently cased paths become separate entries. An entry
        /// exists from the moment a download starts and holds a null AssetBundle until the download
        /// finishes.
        /// </summary>
        private Dictionary<string, LoadedAssetBundle> LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

        /// <summary>
        /// Bundle paths currently loaded for the player's characters; the My Character methods diff
        /// each new list against it.
        /// </summary>
        private List<string> myCharacterAssetBundles = new List<string>();

        public void Start()
        {
        }

        /// <summary>
        /// Sets the cache limit to 500 * 1024 * 1024 = 524,288,000 bytes, then polls every 0.1 s
        /// until Caching is both ready and enabled.
        /// </summary>
        System.Collections.IEnumerator initialize()
        {
            TriLogger.Log("set Caching maximum available disk space.");
            Caching.maximumAvailableDiskSpace = 500 * 1024 * 1024;

            TriLogger.Log("wait for caching ready...");
            while (!Caching.ready || !Caching.enabled)
            {
                yield return new WaitForSeconds(0.1f);
            }
            TriLogger.Log("caching ready ok.");
            m_initialized = true;
        }

        #region Load
        /// <summary>
        /// Callers can yield on this. Each completed load adds one reference, and a matching
        /// UnloadAssetBundle call must release it.
        /// </summary>
        public IEnumerator LoadAssetBundle(string bundleRelativePath)
        {
            yield return StartCoroutine(LoadAssetBundleInternal(bundleRelativePath));
        }

        private IEnumerator LoadAssetBundleInternal(string bundleRelativePath)
        {
            if (!m_initialized)
                yield return StartCoroutine(initialize());

            // Covers a cache that reports not ready again after the first initialization.
            while (!Caching.ready || !Caching.enabled)
                yield return new WaitForSeconds(0.1f);

            if (Manifest == null)
                yield return StartCoroutine(LoadManifest());

            // An entry already present means another call started this load, or the load has
            // finished.
            LoadedAssetBundle findAssetBundle = GetAssetBundle(bundleRelativePath);
            if (findAssetBundle != null)
            {
                // Polls once per frame until the other loader sets the bundle. If the entry
                // disappears in the meantime, through a failed download or an unload, this call
                // ends without loading anything and without taking a reference.
                while (true)
                {
                    if (findAssetBundle.AssetBundle != null)
                    {
                        TriLogger.Log("=============== WaitLoadAssetBundle.Done : " + bundleRelativePath);
                        // Adds a reference to the bundle and then loads its dependencies again, so
                        // each dependency's count also rises by one, matching the recursive
                        // release in UnloadAssetBundle.
                        findAssetBundle.AddRef();
                        yield return StartCoroutine(LoadAssetBundles(findAssetBundle.Dependencies));
                        yield break;
                    }

                    TriLogger.Log("=============== WaitLoadAssetBundle : " + bundleRelativePath);
                    yield return null;

                    findAssetBundle = GetAssetBundle(bundleRelativePath);
                    if (findAssetBundle == null)
                        yield break;
                }
            }

            var lowerBundleRelativePath = bundleRelativePath.ToLower();
            var dependencies = Manifest.GetAllDependencies(lowerBundleRelativePath);

            var bundleUri = AssetBundlePathManager.GetBundleUri(lowerBundleRelativePath);

            // Load assetBundle and its dependencies.
            LoadedAssetBundle loadedAssetBundle = new LoadedAssetBundle(dependencies);
            // Registering before the download is what lets a concurrent call for the same path
            // find this entry and wait. The constructor starts the count at 1, which is this
            // caller's reference.
            LoadedAssetBundles.Add(bundleRelativePath, loadedAssetBundle);

            var hashCode = Manifest.GetAssetBundleHash(lowerBundleRelativePath);

            TriLogger.Log("=============== LoadFromCacheOrDownload: " + bundleUri.AbsoluteUri);
            // The hash is appended as a query string so the URL changes whenever the bundle
            // content changes; it is also passed as the cache version.
            using (WWW www = WWW.LoadFromCacheOrDownload(bundleUri.AbsoluteUri + "?hash=" + hashCode.ToString(), hashCode))
            {
                yield return www;
                // On failure the entry is removed, so waiting callers stop and a later call can
                // try again.
                if (!string.IsNullOrEmpty(www.error))
                {
                    LoadedAssetBundles.Remove(bundleRelativePath);
                    TriLogger.LogError("==== LoadFromCacheOrDownload.Error " + bundleUri.AbsoluteUri + "\nerror:" + www.error);
                    yield break;
                }

                if (www.assetBundle == null)
                {
                    LoadedAssetBundles.Remove(bundleRelativePath);
                    TriLogger.LogError("==== LoadFromCacheOrDownload.Null : " + bundleUri.AbsoluteUri);
                    yield break;
                }

                LoadedAssetBundle loadedData;
                // The entry may have been removed during the download, by a release to zero or by
                // ForceUnloadAllAssetBundle. In that case the new bundle is unloaded with false
                // and is not stored.
                if (LoadedAssetBundles.TryGetValue(bundleRelativePath, out loadedData))
                {
                    loadedData.SetLoadedAssetBundle(www.assetBundle);
                }
                else
                {
                    // that Bundle has unloaded when loading. 読み込んだアセットバンドル削除
                    (www.assetBundle).Unload(false);
                    TriLogger.LogWarning("=============== LoadFromCacheOrDownload : Deleted in Loading : " + bundleRelativePath);
                    yield break;
                }
            }

            TriLogger.Log("=============== LoadFromCacheOrDownload.Done: " + bundleUri.AbsoluteUri);

            // Dependencies load after the bundle itself, one at a time, and each takes its own
            // reference.
            if (dependencies.Length > 0)
                yield return StartCoroutine(LoadAssetBundles(dependencies));
        }

        /// <summary>
        /// Each path finishes before the next one starts; an empty array completes at once.
        /// </summary>
        public IEnumerator LoadAssetBundles(string[] bundlePaths)
        {
            foreach (var path in bundlePaths)
                yield return StartCoroutine(LoadAssetBundleInternal(path));
        }

        /// <summary>
        /// Releases the dependencies first and then the bundle, mirroring the references taken at
        /// load; unknown paths are ignored. For example, if A depends on B, one load of A gives
        /// both A and B a count of 1, and one unload of A drops both to 0, unloading them and
        /// removing both entries.
        /// </summary>
        public void UnloadAssetBundle(string bundleRelativePath)
        {
            LoadedAssetBundle bundle;
            if (LoadedAssetBundles.TryGetValue(bundleRelativePath, out bundle))
            {
                foreach (var dependency in bundle.Dependencies)
                {
                    UnloadAssetBundle(dependency);
                }
                if (bundle.Release() <= 0)
                {
                    LoadedAssetBundles.Remove(bundleRelativePath);
                }
            }
        }

        public void UnloadAllAssetBundle()
        {
            // The keys are copied to a list because UnloadAssetBundle removes entries during the
            // loop. Each key is released once, so a bundle holding more references can stay
            // loaded. A dependency already removed through its parent is skipped by the lookup.
            foreach (var key in LoadedAssetBundles.Keys.ToList())
            {
                UnloadAssetBundle(key);
            }
        }

        /// <summary>
        /// Ignores reference counts: it unloads every bundle together with the objects loaded from
        /// it, empties the dictionary and drops the manifest. Any coroutine waiting on an entry
        /// then finds it gone and stops.
        /// </summary>
        public void ForceUnloadAllAssetBundle()
        {
            foreach (var item in LoadedAssetBundles)
            {
                if (item.Value.AssetBundle != null)
                    item.Value.AssetBundle.Unload(true);
                TriLogger.LogWarning("force unload :" + item.Key);
            }
            LoadedAssetBundles.Clear();
            UnloadManifest();
        }

        public void UnloadManifest()
        {
            // allowDestroyingAssets is true because the manifest object was loaded from a bundle.
            DestroyImmediate(Manifest, true);
            Manifest = null;
        }

        private LoadedAssetBundle GetAssetBundle(string bundleRelativePath)
        {
            LoadedAssetBundle assetBundle;
            if (!LoadedAssetBundles.TryGetValue(bundleRelativePath, out assetBundle))
                return null;

            return assetBundle;
        }

        /// <summary>
        /// AssetBundleがロード済みかどうかを返す
        /// </summary>
        /// <param name="bundleRelativePath"></param>
        /// <returns></returns>
        public bool ExistAssetBundle(string bundleRelativePath)
        {
            // Also returns true while a bundle is still downloading, because the entry is added
            // before the download finishes.
            return LoadedAssetBundles.ContainsKey(bundleRelativePath);
        }

        /// <summary>
        /// Loads the bundle (taking a reference), reads the asset asynchronously, hands it to
        /// onComplete and then releases that reference. Because the release unloads with false, the
        /// asset already handed over stays usable even when the count reaches zero. onComplete
        /// receives null when the bundle could not be loaded.
        /// </summary>
        public IEnumerator GetAssetAsync<T>(string bundleRelativePath, string assetName, Action<T> onComplete) where T : UnityEngine.Object
        {
            yield return StartCoroutine(LoadAssetBundle(bundleRelativePath));

            var bundle = GetAssetBundle(bundleRelativePath);

            if (bundle == null)
            {
                ShowErrorLog(bundleRelativePath, assetName);

                onComplete(null);
                yield break;
            }

            if (bundle.AssetBundle == null)
            {
                TriLogger.LogError("AssetBundle is null : " + bundleRelativePath + " : " + assetName);
                onComplete(null);
                yield break;
            }

            // The asset name is looked up lower-cased, as in GetAsset.
            AssetBundleRequest request = bundle.AssetBundle.LoadAssetAsync<T>(assetName.ToLower());
            while (!request.isDone)
            {
                yield return null;
            }

            onComplete(request.asset as T);

            UnloadAssetBundle(bundleRelativePath);
        }

        /// <summary>
        /// A missing bundle is silent for .anim assets and logs info for .txt files whose path
        /// contains "/Motions/" or "PlayerMotions/". Anything else logs an error; for example,
        /// "chara/Motions/run.txt" logs info and "ui/icon.png" logs an error.
        /// </summary>
        private void ShowErrorLog(string bundleRelativePath, string assetName)
        {
            if (assetName.EndsWith(".anim"))
            {
                return;
            }
            else if (assetName.EndsWith(".txt") && assetName.Contains("/Motions/"))
            {
                TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
            }
            else if (assetName.EndsWith(".txt") && assetName.Contains("PlayerMotions/"))
            {
                TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
            }
            else
            {
                TriLogger.LogError("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
            }
        }

        /// <summary>
        /// LoadAssetでAssetを取得
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bundleRelativePath"></param>
        /// <param name="assetName"></param>
        /// <returns></returns>
        public T GetAsset<T>(string bundleRelativePath, string assetName) where T : UnityEngine.Object
        {
            var bundle = GetAssetBundle(bundleRelativePath);

            if (bundle == null || bundle.AssetBundle == null)
            {
                if (assetName.EndsWith(".anim"))
                {
                    return null;
                }
                else if (assetName.EndsWith(".txt") && assetName.Contains("/Motions/"))
                {
                    TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");

                    return null;
                }
                else if (assetName.EndsWith(".txt") && assetName.Contains("PlayerMotions/"))
                {
                    TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                    return null;
                }
                else
                {
                    TriLogger.LogError("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                }

                return null;
            }

            return bundle.AssetBundle.LoadAsset<T>(assetName.ToLower());
        }

        /// <summary>
        /// Returns each sprite in the bundle whose texture name is a substring of assetName, so
        /// assetName acts as a filter rather than an exact name. For example, assetName
        /// "icons/face_01" selects sprites on textures named "face_01" or "face", but not on
        /// "face_02". Throws instead of returning null when the bundle is not loaded.
        /// </summary>
        public Sprite[] GetAllSprites(string bundleRelativePath, string assetName)
        {
            var bundle = GetAssetBundle(bundleRelativePath);

            if (bundle == null || bundle.AssetBundle == null)
                throw new Exception(bundleRelativePath + " はまだ読み込まれていません (assetName = " + assetName + ")");

            var sprites = bundle.AssetBundle.LoadAllAssets<Sprite>();
            var selected = new List<Sprite>();

            foreach (var sprite in sprites)
            {
                if (assetName.Contains(sprite.texture.name))
                    selected.Add(sprite);
            }

            return selected.ToArray();
        }

        public IEnumerator LoadManifest()
        {
            return LoadManifest(AssetBundlePathManager.GetAssetBundleManifestAbsolutePath());
        }

        IEnumerator LoadManifest(string manifestAbsolutePath)
        {
            // The time, down to the minute, is appended so the URL differs each minute and a
            // request does not reuse a response cached for an earlier minute's URL.
            using (WWW www = new WWW(manifestAbsolutePath + "?time=" + DateTime.Now.ToString("yyyyMMddHHmm")))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    // A thrown error ends the coroutine; no retry happens here.
                    throw new Exception(www.error);
                }

                if (www.assetBundle == null)
                {
                    throw new System.InvalidCastException();
                }

                var bundle = www.assetBundle;

                TriLogger.Log("manifest ok. path = " + manifestAbsolutePath);
                Manifest = bundle.LoadAsset<AssetBundleManifest>(ManifestAssetName);

                // The bundle is unloaded with false so the manifest object survives while the
                // bundle itself is released.
                bundle.Unload(false);
                TriLogger.Log("ManifestAssetName = " + ManifestAssetName);
            }

            yield return null;
        }

        /// <summary>
        /// AssetBundleのキャッシュのダウンロード、engine.jsonのダウンロードよりもあとに行ってください。
        /// </summary>
        /// <param name="bundleRelativePath"></param>
        /// <returns></returns>
        public IEnumerator DownloadAssetBundle(string bundleRelativePath)
        {
            if (!Caching.ready)
            {
                yield return null;
            }

            if (Manifest == null)
                yield return StartCoroutine(LoadManifest());

            string lowerBundleRelativePath = bundleRelativePath.ToLower();
            var bundleUri = AssetBundlePathManager.GetBundleUri(lowerBundleRelativePath);
            var hash = Manifest.GetAssetBundleHash(lowerBundleRelativePath);

            if (!Caching.IsVersionCached(bundleUri.AbsoluteUri, hash))
            {
                TriLogger.Log("=============== LoadFromCacheOrDownload : " + bundleUri.AbsoluteUri);

                using (WWW www = WWW.LoadFromCacheOrDownload(bundleUri.AbsoluteUri, hash))
                {
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        throw new Exception(www.error);
                    }

                    if (www.assetBundle == null)
                    {
                        throw new System.InvalidCastException();
                    }
                    else
                    {
                        www.assetBundle.Unload(true);
                    }
                }
            }

            yield return null;
        }

        /// <summary>
        /// Adds the path to the list when its version at the manifest hash is not cached, then
        /// walks all of its dependencies. A path already in the list is skipped together with its
        /// dependencies. Cached paths are never added, so they are walked again each time they
        /// appear.
        /// </summary>
        private IEnumerator ListupDownloadNecessaryAssetBundle(string bundleRelativePath, List<string> necessaryAssetBundles)
        {
            //既に使用することが確定しているアセットバンドルはそれ以降、処理する必要が無い。
            if (necessaryAssetBundles.Exists(uri => uri.CompareTo(bundleRelativePath) == 0))
            {
                yield break;
            }

            if (!Caching.ready)
            {
                yield return null;
            }

            if (Manifest == null)
                yield return StartCoroutine(LoadManifest());

            string lowerBundleRelativePath = bundleRelativePath.ToLower();
            var dependencies = Manifest.GetAllDependencies(lowerBundleRelativePath);

            var bundleUri = AssetBundlePathManager.GetBundleUri(lowerBundleRelativePath);

            var hash = Manifest.GetAssetBundleHash(lowerBundleRelativePath);

            //キャッシュされていないURIは全てリストに登録する。
            if (!Caching.IsVersionCached(bundleUri.AbsoluteUri, hash))
            {
                necessaryAssetBundles.Add(bundleRelativePath);
            }

            if (dependencies.Length > 0)
                yield return StartCoroutine(ListupDownloadNecessaryAssetBundles(dependencies, necessaryAssetBundles));
        }

        /// <summary>
        /// 一度でも使うアセットバンドルのうち、キャッシュされていないものをリストアップする。
        /// このメソッドはアセットバンドルをロードをしておらず、必要な分だけのマニフェストをダウンロードして処理されるので
        /// アセットバンドルのダウンロードよりも高速に処理される。
        /// </summary>
        /// <param name="bundlePaths"></param>
        /// <param name="necessaryAssetBundles"></param>
        /// <returns></returns>
        public IEnumerator ListupDownloadNecessaryAssetBundles(string[] bundlePaths, List<string> necessaryAssetBundles)
        {
            foreach (var path in bundlePaths)
                yield return StartCoroutine(ListupDownloadNecessaryAssetBundle(path, necessaryAssetBundles));
        }
        #endregion //Load
        #region Case Collections
        /// <summary>
        /// 二つの文字列のリストから片方のリストの文字列がもう片方のリストに存在しているものを削除する。
        /// </summary>
        /// <param name="befores"></param>
        /// <param name="afters"></param>
        /// <returns></returns>
        private List<string> RemoveStrings(List<string> befores, List<string> afters)
        {
            List<string> clone = new List<string>(befores);

            foreach (var strAf in afters)
            {
                clone.Remove(strAf);
            }

            return clone;
        }

        /// <summary>
        /// 2つの文字列リストからaftersのうちbeforesに既に存在してるstringを除外
        /// </summary>
        /// <param name="befores"></param>
        /// <param name="afters"></param>
        /// <returns></returns>
        private List<string> AddStrings(List<string> befores, List<string> afters)
        {
            List<string> clone = new List<string>(afters);

            foreach (var strAf in befores)
            {
                clone.Remove(strAf);
            }

            return clone;
        }

        #endregion

        #region My Character
        public IEnumerator RequestMyCharacterAssetBundles()
        {
            yield return StartCoroutine(RequestMyCharacterAssetBundlesInternal());
        }

        /// <summary>
        /// Refreshes the inventory, then requests character equipment info, and the new list exists
        /// only after both callbacks have run. It polls each frame until then, or stops when a
        /// fatal API error is flagged. If the inventory update reports Error, the list never
        /// arrives, and the loop ends only on a fatal error.
        /// </summary>
        private IEnumerator RequestMyCharacterAssetBundlesInternal()
        {
            var apiGetCharacterInfo = new ApiGetCharacterInfoForEquipmentList();
            List<string> newLineupAssetBundles = null;

            G.ItemInventory.UpdateInventory((items, res) =>
                {
                    if (res != InventoryBase<ItemInfo>.eResponseType.Error)
                    {
                        apiGetCharacterInfo.Request(infos =>
                            {
                                newLineupAssetBundles = AssetBundlePathManager.GetMyCharacterAssetBundleNames(items, infos);
                            });
                    }
                });

            while (newLineupAssetBundles == null && !WebRequestManager.IsEmergenceFatalApiError)
            {
                yield return null;
            }
            if (WebRequestManager.IsEmergenceFatalApiError)
            {
                yield break;
            }
            // Bundles no longer needed are released before new ones load. Bundles present in both
            // lists keep their existing reference untouched.
            var unloadBundles = RemoveStrings(myCharacterAssetBundles, newLineupAssetBundles);

            foreach (var unloadBundle in unloadBundles)
            {
                UnloadAssetBundle(unloadBundle);
            }

            var loadBundles = AddStrings(myCharacterAssetBundles, newLineupAssetBundles);

            foreach (var loadBundle in loadBundles)
            {
                yield return StartCoroutine(LoadAssetBundle(loadBundle));
            }

            myCharacterAssetBundles = newLineupAssetBundles;
            // Character models are refreshed only after every new bundle has finished loading.
            G.cachedObjectManager.RefreshMyCharacterModels();
        }

        public IEnumerator UpdateMyCharacterAssetBundlesForNowItemList()
        {
            yield return StartCoroutine(UpdateMyCharacterAssetBundlesForNowItemListInternal());
        }

        /// <summary>
        /// Same diff as RequestMyCharacterAssetBundlesInternal, but built from the inventory and
        /// equipment data already held, with no network requests.
        /// </summary>
        private IEnumerator UpdateMyCharacterAssetBundlesForNowItemListInternal()
        {
            List<string> newLineupAssetBundles = AssetBundlePathManager.GetMyCharacterAssetBundleNames(G.ItemInventory.Inventory, G.charactersEquipmentInfo);

            var unloadBundles = RemoveStrings(myCharacterAssetBundles, newLineupAssetBundles);

            foreach (var unloadBundle in unloadBundles)
            {
                UnloadAssetBundle(unloadBundle);
            }

            var loadBundles = AddStrings(myCharacterAssetBundles, newLineupAssetBundles);

            foreach (var loadBundle in loadBundles)
            {
                yield return StartCoroutine(LoadAssetBundle(loadBundle));
            }

            myCharacterAssetBundles = newLineupAssetBundles;
        }

        /// <summary>
        /// Releases one reference per tracked path. A bundle also loaded elsewhere stays until its
        /// other references are released.
        /// </summary>
        public void UnloadMyCharacterAllAssetBundle()
        {
            foreach (var path in myCharacterAssetBundles)
            {
                UnloadAssetBundle(path);
            }

            myCharacterAssetBundles.Clear();
        }
        #endregion //My Character

        /// <summary>
        /// Entry for one bundle path, holding the bundle (null while downloading), the dependencies
        /// from the manifest and a reference count that starts at 1.
        /// </summary>
        public class LoadedAssetBundle
        {
            public AssetBundle AssetBundle { get; private set; }
            public string[] Dependencies { get; private set; }
            private int ReferenceCount { get; set; }

            public LoadedAssetBundle(string[] dependencies)
            {
                Dependencies = dependencies;
                AddRef();
            }

            public int AddRef()
            {
                return ++ReferenceCount;
            }

            /// <summary>
            /// When the count reaches zero or below, the bundle is unloaded with false, so objects
            /// already taken from it stay alive; the entry keeps a null AssetBundle from then on.
            /// </summary>
            public int Release()
            {
                if (--ReferenceCount <= 0)
                {
                    if (AssetBundle != null)
                        AssetBundle.Unload(false);
                    AssetBundle = null;
                }

                return ReferenceCount;
            }

            /// <summary>
            /// Called once the download succeeds; loaders waiting on this entry poll for this value
            /// to become non-null.
            /// </summary>
            public void SetLoadedAssetBundle(AssetBundle assetBundle)
            {
                AssetBundle = assetBundle;
            }
        }
    }
}
