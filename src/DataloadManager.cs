/*
 * Loads game assets by trying Unity's Resources folder first and, when that yields nothing,
 * falling back to an asset bundle whose relative name comes from AssetBundlePathManager and whose
 * in-bundle path comes from DataPathManager; an empty bundle name is treated as "not found".
 * Synchronous loaders return the asset or null, while coroutine loaders report through an
 * onComplete callback, null included, so callers capture results in locals. Two nested
 * ScenarioDataLoader subclasses, built in Awake, share the same
 * Texture2D/TextAsset/GameObject/AudioClip handling and differ only in which lookup they use and
 * where scenario tables come from. Startup bundle names are downloaded as a newline-separated text
 * file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers.AssetBundleFeature;
using LANRIVEX.Tables;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Resources/Data データローダー
/// </summary>
public class DataloadManager : MonoBehaviour
{
    /// <summary>
    /// トークシーンのシナリオデータ(戦闘中に切り替わる)
    /// </summary>
    public ScenarioDataLoader TalkSceneDataLoader { get; private set; }

    /// <summary>
    /// チュートリアルのシナリオデータ(戦闘中に切り替わる)
    /// </summary>
    public ScenarioDataLoader TutorialDataLoader { get; private set; }
    
    /// <summary>
    /// データローダー作成
    /// </summary>
    public void Instanceate()
    {
    }
    
    #region private
    
    void Awake()
    {
        // Both loaders keep this component so they can run coroutines on it, which is why they are
        // built here; the properties stay null until Awake has run.
        TalkSceneDataLoader = new ScenarioDataLoaderFromTalkScene(this);
        TutorialDataLoader = new ScenarioDataLoaderFromTutorial(this);
    }
    
    /// <summary>
    /// 戦士・雑魚一部低速アニメーション回避。
    /// BSのファイルのアニメーション再生中の速度が低下する不具合
    /// 武器エフェクト(ef_weapon)を一旦非アクティブにする
    /// </summary>
    private void AwakeEffectOff(GameObject obj)
    {
        // Bundle lookups can return null, and callers pass that straight in, so null is a no-op.
        if (obj == null)
        {
            return;
        }
        // GetComponentsInChildren includes the root transform itself and, with the default
        // argument, skips inactive children, so an ef_weapon under an already inactive parent is
        // not found.
        Transform[] objChildren = obj.GetComponentsInChildren<Transform>();
        foreach (Transform childTf in objChildren)
        {
            if (childTf.name == "ef_weapon")
            {
                // Runs on the loaded asset before it is returned, so what callers get already has
                // every active child named ef_weapon switched off.
                childTf.gameObject.SetActive(false);
            }  
        }
    }
    #endregion

    #region LoadAsObject

    public GameObject LoadAsGameObject(string dataPathName)
    {
        // The as cast turns a found asset of another type into null as well, so that case also
        // moves on to the bundle lookup.
        GameObject obj = Resources.Load(dataPathName) as GameObject;
        if (obj != null)
        {
            AwakeEffectOff(obj);
            return obj;
        }

        var bundleRelativePath = AssetBundlePathManager.GetBundleName.GameObjectType.All(dataPathName);
        if (!string.IsNullOrEmpty(bundleRelativePath))
        {
            var assetPath = DataPathManager.PrefabAssetPath(dataPathName);
            var manager = G.GetAssetBundleManager();
            // A null result here is still returned after logging and the effect pass, rather than
            // reaching the not-found error below.
            obj = manager.GetAsset<GameObject>(bundleRelativePath, assetPath);
            TriLogger.Log("obj = " + (obj != null ? obj.ToString() : "null"));
            AwakeEffectOff(obj);
            return obj;
        }

        TriLogger.LogError("Asset not found: " + dataPathName);
        return null;
    }

    public IEnumerator LoadAsGameObjectAsync(string dataPathName, Action<GameObject> onComplete)
    {
        // Fetched up front even though only the bundle branch uses it.
        var manager = G.GetAssetBundleManager();

        ResourceRequest req = Resources.LoadAsync(dataPathName);
        while (!req.isDone) yield return null;
        // Unlike the synchronous version, a Resources hit that is not a GameObject casts to null
        // and is passed to onComplete as null, without trying the bundle.
        if (req.asset != null)
        {
            var asset = req.asset as GameObject;
            AwakeEffectOff(asset);
            onComplete(asset);
            yield break;
        }

        var bundleRelativePath = AssetBundlePathManager.GetBundleName.GameObjectType.All(dataPathName);
        if (string.IsNullOrEmpty(bundleRelativePath))
        {
            TriLogger.LogError("Asset not found: " + dataPathName);
            onComplete(null);
            yield break;
        }

        var assetPath = DataPathManager.PrefabAssetPath(dataPathName);
        // Waits for the bundle coroutine; the lambda logs, strips effects and forwards whatever
        // GetAssetAsync hands it, so a null result still completes the caller.
        yield return StartCoroutine(manager.GetAssetAsync<GameObject>(bundleRelativePath, assetPath, loadedAsset =>
        {
            if (loadedAsset != null)
            {
                TriLogger.Log("obj = " + loadedAsset);
            }
            else
            {
                TriLogger.LogError("Asset not found: " + dataPathName);
            }

            AwakeEffectOff(loadedAsset);
            onComplete(loadedAsset);
        }));
    }

    public Texture LoadAsTexture(string dataPathName)
    {
        var textureObject = Resources.Load(dataPathName);
        var texture = textureObject as Texture;
        if (texture != null)
        {
            return texture;
        }
        // Only reached when Resources had nothing usable, including an asset that is not a
        // Texture.
        var bundleRelativePath = AssetBundlePathManager.GetBundleName.TextureType.All(dataPathName);
        if (string.IsNullOrEmpty(bundleRelativePath))
        {
            TriLogger.LogError("Texture not found. dataPathName = " + dataPathName);
            return null;
        }
        var assetPath = DataPathManager.TextureAssetPath(dataPathName);
        var manager = G.GetAssetBundleManager();
        texture = manager.GetAsset<Texture>(bundleRelativePath, assetPath);
        TriLogger.Log("texture = " + (texture != null ? texture.ToString() : "null") + " :" + assetPath);
        return texture;
    }

    public Texture LoadAsItemIcon(uint item_id)
    {
        // The inventory lookup wins; a path built from the id is used only when it returns null.
        Texture texture = G.ItemInventory.GetHasItemIcon(item_id);
        if (texture != null)
        {
            return texture;
        }

        //リース 使用 所持それぞれのアイテムは別々のテクスチャを設定している
        return LoadAsTexture(item_id.GetItemTexturePath());
    }

#pragma warning disable 618
    public Texture LoadAsItemIcon(string iconName)
    {
        // The name must have at least four underscore-separated parts, or indexing throws; for
        // example "x_a_b_c" passes "a", "b" and "c" and ignores the first part.
        string[] split = iconName.Split('_');
        return LoadAsTexture(ItemExtensions.GetItemTexturePath(split[1], split[2], split[3]));
    }
#pragma warning restore 618

    public Texture LoadAsBossImage(uint boss_model_id)
    {
        // The id is turned into bytes that both the specific and the default image path are built
        // from.
        byte[] byteArray = NyIDParser.PcNpcBytesFromID(boss_model_id);

        Texture image = LoadAsTexture(DataPathManager.BossImagePrefabPath(byteArray));
        //画像がなければデフォルトの画像
        if (image == null)
        {
            // If the specific path has no bundle name, LoadAsTexture has already logged an error
            // before this fallback runs.
            image = LoadAsTexture(DataPathManager.DefaultBossImagePrefabPath(byteArray));
        }
        return image;
    }

    public Texture LoadAsTrainingBossImage()
    {
        return G.dataloadManager.LoadAsTexture ("BossIcons/bo_training");
    }
    
    public Sprite LoadAsAreaImage(byte area_model_id)
    {
        Sprite[] sprites = LoadAsAreaImages(area_model_id);
        // Picks the slice named exactly "img"; returns null when none matches, and throws
        // ArgumentNullException if LoadAsSlicedSprites returned null.
        return Array.Find(sprites, sprite => sprite.name.Equals("img"));
    }

    public Sprite[] LoadAsAreaImages(byte area_model_id)
    {
        return LoadAsSlicedSprites(DataPathManager.AreaImagePrefabPath(area_model_id));
    }
    
    /// <summary>
    /// トークシーン読み込み
    /// </summary>
    /// <param name="dataPathName">パス</param>
    /// <param name="onComplete">読みこんだobject返却</param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    private IEnumerator LoadAssetAsyncForTalkScene<T>(string dataPathName, Action<T> onComplete) where T : Object
    {
        // Loading with typeof(T) makes Resources return only an asset of that type, so the cast
        // below fails only when nothing matched.
        ResourceRequest req = Resources.LoadAsync(dataPathName, typeof(T));
        while (!req.isDone)
        {
            yield return null;
        }
        var res = req.asset as T;
        if (res != null)
        {
            onComplete(res);
        }
        else
        {
            // The bundle fallback uses the talk-scene bundle naming and loads synchronously
            // through GetAsset, so this coroutine spends frames only on the Resources request.
            var bundleRelativePath = AssetBundlePathManager.GetBundleName.ObjectType.TalkScene(dataPathName);
            if (string.IsNullOrEmpty(bundleRelativePath))
            {
                TriLogger.LogError("asset not found. dataPathName = " + dataPathName);
                onComplete(null);
            }
            else
            {
                // Only Texture2D, TextAsset, GameObject and AudioClip get an in-bundle path; for
                // any other T the path stays string.Empty when passed to GetAsset.
                var assetPath = string.Empty;
                if (typeof(T) == typeof(Texture2D))
                {
                    assetPath = DataPathManager.TextureAssetPath(dataPathName);
                }
                else if (typeof(T) == typeof(TextAsset))
                {
                    assetPath = DataPathManager.TextAssetPath(dataPathName);
                }
                else if (typeof(T) == typeof(GameObject))
                {
                    assetPath = DataPathManager.PrefabAssetPath(dataPathName);
                }
                else if (typeof(T) == typeof(AudioClip))
                {
                    assetPath = DataPathManager.AudioClipAssetPath(dataPathName);
                }
                var manager = G.GetAssetBundleManager();
                var asset = manager.GetAsset<T>(bundleRelativePath, assetPath);
                TriLogger.Log("LoadAsset =" + (asset != null ? asset.ToString() : "null") + " :" + assetPath);
                onComplete(asset);
            }
        }
    }
    
    /// <summary>
    /// チュートリアルシーン読み込み
    /// </summary>
    /// <param name="_dataPathName">パス Resources配下</param>
    /// <param name="onComplete">読みこんだobject返却</param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    private IEnumerator LoadAssetAsyncForTutorial<T>(string _dataPathName, Action<T> onComplete) where T : Object
    {
        // Every tutorial path is prefixed here, so callers pass paths relative to the Tutorial
        // folder, and the prefixed form is also used for the bundle name and asset path.
        var dataPathName = "Tutorial/" + _dataPathName;
        ResourceRequest req = Resources.LoadAsync(dataPathName, typeof(T));
        while (!req.isDone)
        {
            yield return null;
        }
        var res = req.asset as T;
        if (res != null)
        {
            onComplete(res);
        }
        else
        {
            var bundleRelativePath = AssetBundlePathManager.GetBundleName.ObjectType.Tutorial(dataPathName);
            if (string.IsNullOrEmpty(bundleRelativePath))
            {
                TriLogger.LogError("asset not found. dataPathName = " + dataPathName);
                onComplete(null);
            }
            else
            {
                var assetPath = string.Empty;
                if (typeof(T) == typeof(Texture2D))
                {
                    assetPath = DataPathManager.TextureAssetPath(dataPathName);
                }
                else if (typeof(T) == typeof(TextAsset))
                {
                    assetPath = DataPathManager.TextAssetPath(dataPathName);
                }
                else if (typeof(T) == typeof(GameObject))
                {
                    assetPath = DataPathManager.PrefabAssetPath(dataPathName);
                }
                else if (typeof(T) == typeof(AudioClip))
                {
                    assetPath = DataPathManager.AudioClipAssetPath(dataPathName);
                }
                var manager = G.GetAssetBundleManager();
                var asset = manager.GetAsset<T>(bundleRelativePath, assetPath);
                TriLogger.Log("LoadAsset =" + (asset != null ? asset.ToString() : "null") + " :" + assetPath);
                onComplete(asset);
            }
        }
    }

    /// <summary>
    /// シナリオ
    /// </summary>
    public abstract class ScenarioDataLoader
    {
        /// <summary>
        /// Subclasses decide where an asset of type T comes from; the public Load methods below
        /// only wrap it with null handling and copying.
        /// </summary>
        protected abstract IEnumerator LoadAssetAsync<T>(string path, Action<T> onComplete) where T : Object;

        /// <summary>
        /// Delivers scenario lists keyed by ushort through the callback.
        /// </summary>
        public abstract IEnumerator LoadScenarioData(Action<Dictionary<ushort, List<Scenario>>> onComplete);

        public IEnumerator LoadAsSpriteAsset(string path, Action<Sprite> onComplete)
        {
            Texture2D loadedAsset = null;
            // Coroutines cannot return values, so the loaded asset is captured into the local by
            // the callback and read after the nested coroutine finishes.
            yield return G.dataloadManager.StartCoroutine(LoadAssetAsync<Texture2D>(path, asset => loadedAsset = asset));
            if (loadedAsset == null)
            {
                TriLogger.LogError("Scenario texture not found : " + path);
                onComplete(null);
                yield break;
            }

            //たまになにも表示されずに終わってしまうエリアがあるのでコピーを通してキャッシュを回避しておく
            //追記。どうも透過している画像で表示が飛ぶことがある様子。原因不明
            Texture2D texture = Object.Instantiate(loadedAsset);
            // Sprite.Create takes a normalized pivot, so zero puts it at the bottom-left corner;
            // the rect covers the whole copied texture.
            var pivot = Vector2.zero;
            onComplete(Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), pivot));
        }

        public IEnumerator LoadAsTextAsset(string path, Action<TextAsset> onComplete)
        {
            TextAsset loadedAsset = null;
            yield return G.dataloadManager.StartCoroutine(LoadAssetAsync<TextAsset>(path, asset => loadedAsset = asset));
            if (loadedAsset == null)
            {
                TriLogger.LogError("Scenario text not found : " + path);
                onComplete(null);
                yield break;
            }
            // The caller receives a copy made with Object.Instantiate, not the loaded asset
            // itself.
            onComplete(Object.Instantiate(loadedAsset));
        }

        public IEnumerator LoadAsGameObjectAsset(string path, Action<GameObject> onComplete)
        {
            GameObject loadedAsset = null;
            yield return G.dataloadManager.StartCoroutine(LoadAssetAsync<GameObject>(path, asset => loadedAsset = asset));
            if (loadedAsset == null)
            {
                TriLogger.LogError("Scenario GameObject not found : " + path);
                onComplete(null);
                yield break;
            }
            // Returns a new instance made with Object.Instantiate, so the caller owns a scene
            // object rather than the prefab.
            onComplete(Object.Instantiate(loadedAsset));
        }

        public IEnumerator LoadAsAudioClipAsset(string path, Action<AudioClip> onComplete)
        {
            AudioClip loadedAsset = null;
            yield return G.dataloadManager.StartCoroutine(LoadAssetAsync<AudioClip>(path, asset => loadedAsset = asset));
            if (loadedAsset == null)
            {
                TriLogger.LogError("Scenario AudioClip not found : " + path);
                onComplete(null);
                yield break;
            }
            // Audio clips are returned as loaded, with no copy.
            onComplete(loadedAsset);
        }
    }

    private class ScenarioDataLoaderFromTalkScene : ScenarioDataLoader
    {
        private DataloadManager manager;

        public ScenarioDataLoaderFromTalkScene(DataloadManager manager)
        {
            this.manager = manager;
        }

        protected override IEnumerator LoadAssetAsync<T>(string path, Action<T> onComplete)
        {
            // Runs the talk-scene lookup on the owning manager so the coroutine is tied to that
            // component.
            yield return manager.StartCoroutine(manager.LoadAssetAsyncForTalkScene(path, onComplete));
        }

        public override IEnumerator LoadScenarioData(Action<Dictionary<ushort, List<Scenario>>> onComplete)
        {
            // Hands over the dictionary held in G.scenarioDataHolder at once; nothing is loaded
            // and no frame is spent.
            onComplete(G.scenarioDataHolder);
            yield break;
        }
    }

    private class ScenarioDataLoaderFromTutorial : ScenarioDataLoader
    {
        private DataloadManager manager;

        public ScenarioDataLoaderFromTutorial(DataloadManager manager)
        {
            this.manager = manager;
        }

        protected override IEnumerator LoadAssetAsync<T>(string path, Action<T> onComplete)
        {
            yield return manager.StartCoroutine(manager.LoadAssetAsyncForTutorial(path, onComplete));
        }

        public override IEnumerator LoadScenarioData(Action<Dictionary<ushort, List<Scenario>>> onComplete)
        {
            // Scenario LoadFromTextAsset 用のファイルも合わせる
            yield return manager.StartCoroutine(LoadAssetAsync<TextAsset>("Tables/tutorialscript_talk", scenarioAsset =>
            {
                // Because of the tutorial prefix, the table is read from
                // Tutorial/Tables/tutorialscript_talk and parsed into the keyed scenario lists.
                onComplete(Scenario.LoadFromTextAsset(scenarioAsset));
            }));
        }
    }
    #endregion


    #region LoadAsAsset

    /// <summary>
    /// スプライトを読み込み
    /// </summary>
    /// <param name="dataPathName"></param>
    /// <returns></returns>
    public Sprite[] LoadAsSlicedSprites(string dataPathName)
    {
        // LoadAll returns every sub-sprite of a sliced texture; an empty array counts as a miss
        // and moves on to the bundle.
        var resourcesSprites = Resources.LoadAll<Sprite>(dataPathName);
        if (resourcesSprites != null && resourcesSprites.Length > 0)
        {
            return resourcesSprites;
        }

        var bundleRelativePath = string.Empty;
        if(bundleRelativePath == string.Empty){
            // Only the LevelIcons bundle naming is consulted for sliced sprites.
            bundleRelativePath = AssetBundlePathManager.GetBundleName.TextureType.LevelIcons(dataPathName);
        }

        if (string.IsNullOrEmpty(bundleRelativePath))
        {
            TriLogger.LogError("Texture not found. dataPathName = " + dataPathName);
            return null;
        }

        var assetPath = DataPathManager.TextureAssetPath(dataPathName);
        var manager = G.GetAssetBundleManager();
        var sprites = manager.GetAllSprites(bundleRelativePath, assetPath);
        return sprites;
    }

    public static bool NpcDirectoryExists(string number1, string number2)
    {
        // Uses UnityEngine.Object's implicit bool check on the loaded first frame; for example
        // "12" and "3" test NPCs/12/3/np_12_3_000.
        if (Resources.Load("NPCs/" + number1 + "/" + number2 + "/np_" + number1 + "_" + number2 + "_000"))
        {
            return true;
        }
        return false;
    }

    public static TextAsset LoadAsTextAsset(string dataPathName, bool dataNotNecessarilyRequired = false)
    {
        // Matching is by substring, so any path containing one of these names loads the fixed
        // Resources path and returns it, null included, with no bundle fallback.
        if (dataPathName.Contains("strings_jp"))
        {
            TextAsset text_asset = Resources.Load("Data/System/strings_jp") as TextAsset;
            return text_asset;
        }
        if (dataPathName.Contains("ngwordchatdata"))
        {
            TextAsset text_asset = Resources.Load("Data/System/ngwordchatdata") as TextAsset;
            return text_asset;
        }
        if (dataPathName.Contains("ngwordnamingdata"))
        {
            TextAsset text_asset = Resources.Load("Data/System/ngwordnamingdata") as TextAsset;
            return text_asset;
        }
        if (dataPathName.Contains("stagedata"))
        {
            TextAsset text_asset = Resources.Load("Data/System/stagedata") as TextAsset;
            return text_asset;
        }
        
        var textObject = Resources.Load(dataPathName);
        var text = textObject as TextAsset;
        if (text != null)
        {
            return text;
        }

        var manager = G.GetAssetBundleManager();
        var bundleRelativePath = AssetBundlePathManager.GetBundleName.TextType.All(dataPathName);
        // Optional data returns null quietly when its bundle does not exist; otherwise GetAsset is
        // called even when the bundle name is empty.
        if (dataNotNecessarilyRequired && !manager.ExistAssetBundle(bundleRelativePath))
        {
            return null;
        }

        var assetPath = DataPathManager.TextAssetPath(dataPathName);
        var textAsset = manager.GetAsset<TextAsset>(bundleRelativePath, assetPath);
        TriLogger.Log("textAsset : " + assetPath);
        return textAsset;
    }

    public AudioClip LoadAsAudioClip(string dataPathName)
    {
        AudioClip result = null;
        // Resources only: a missing asset gives null, while an asset of another type makes the
        // cast throw InvalidCastException.
        result = (AudioClip)Resources.Load(dataPathName);

        return result;
    }

    public void RepairMaterialOfInstantiatedObject(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform tran in transforms)
        {
            Renderer renderer = tran.gameObject.GetComponent<Renderer>();
            // Only renderers whose current shader name starts with "Aiming" are touched; reading
            // renderer.material gives that renderer its own material instance.
            if (renderer != null && renderer.material.shader.name.StartsWith("Aiming"))
            {
                // Replaces the shader with the one Shader.Find returns for the same name.
                renderer.material.shader = Shader.Find(renderer.material.shader.name);
                TriLogger.LogD("Repair shader: " + renderer.material.shader.name + ", " + renderer.material.shader);
            }
        }
    }
    
    #endregion

    public IEnumerator DownloadTextFile(string filename, System.Action<string> OnComplete)
    {
        // The URL is the absolute URI built for the file name by AssetBundlePathManager.
        var www = new WWW(AssetBundlePathManager.GetBundleUri(filename).AbsoluteUri);
        TriLogger.Log("download file : " + www.url);
        while (!www.isDone) yield return null;
        if (!string.IsNullOrEmpty(www.error))
        {
            TriLogger.LogError(www.error);
            // On a download error only the log is written: OnComplete is never called, so callers
            // waiting on it get no value.
            yield break;
        }
        OnComplete(www.text);
        www.Dispose();
    }

    public string[] StartupBundleNames { get; private set; }

    public IEnumerator LoadStartupBundleList()
    {
        yield return StartCoroutine (G.dataloadManager.DownloadTextFile ("startup_bundles.txt", loadedText => {
            const string delimiter = "\n";
            // Splits on "\n" and drops empty entries, so "a\nb\n\n" gives ["a","b"], while
            // "a\r\nb" keeps the "\r" and gives ["a\r","b"]; the property keeps its earlier value
            // if the download failed.
            StartupBundleNames = loadedText.Split(new string[]{delimiter}, System.StringSplitOptions.RemoveEmptyEntries);
        }));
    }
}
