/*
 * Holds named sprites with optional alpha masks in three parallel lists that are matched by index.
 * Each manager is also registered in a static list, so sprites and managers can be found by name.
 * Managers are fetched lazily by name: an existing one is reused, otherwise a Resources prefab of
 * that name is instantiated, or a hollow GameObject with an empty manager is created. Before every
 * add, checkSpritesAndMasks pads the sprite and mask lists up to the key count so indexes stay
 * aligned. A manager can also be instantiated from an asset bundle's main asset.
 */
using UnityEngine;
using System.Collections.Generic;

public enum SpriteManagerColorKit
{
    Default,
    Battle,
    Mini,
    Tribes,
}

public class SpriteManager : MonoBehaviour
{
    /// <summary>
    /// Sprite names. The index of a name here is also the index of its sprite in sprites and its
    /// mask in masks.
    /// </summary>
    public List<string> keys;
    public List<Sprite> sprites = new List<Sprite>();
    public List<Sprite> masks   = new List<Sprite>();
    public bool alphaMapSeparate = false;
    public Sprite errorSprite;

    public string directoryToParse;
    public string namesToParse;

    [HideInInspector]
    public int editorOnlyTabIndex;
    [HideInInspector]
    public Vector2 editorOnlyPivot = new Vector2(0.5f,0.5f);
    [HideInInspector]
    public int editorOnlyMaxSide = 2048;
    [HideInInspector]
    public int editorOnlyPixelsPerPoints = 100;
    [HideInInspector]
    public bool editorOnlyTrimNames = false;
    private GameObject loadedPrefab;

    /// <summary>
    /// Managers whose Awake has run, plus those the lookup helpers register. It stays null until
    /// first needed.
    /// </summary>
    public static List<SpriteManager> loadedManagers = null; 

    void Awake()
    {
        if (loadedManagers == null) 
            loadedManagers = new List<SpriteManager>();
        loadedManagers.Add(this);
    }

    void OnDestroy()
    {
        // RemoveAll drops every reference to this manager, not just the first one.
        if (loadedManagers != null)
            loadedManagers.RemoveAll(m => m == this);
    }

    public void addSprite(Sprite sprite, Sprite alpha = null)
    {
        if (sprite != null)
        {
            // Padding first keeps sprites and masks as long as keys, so the three Adds below put
            // the new entry at one shared index. Duplicate names are not checked.
            checkSpritesAndMasks();

            keys.Add(sprite.name);
            sprites.Add(sprite);
            masks.Add(alpha);
        }
    }

    public void addOrReplaceSprite(Sprite sprite, Sprite alpha = null)
    {
        Debug.Log(sprite != null ? sprite.name : "null");
        if (sprite != null)
        {
            checkSpritesAndMasks();

            // Example: with keys [a, b], a sprite named b gives i = 1, so sprites[1] and masks[1]
            // are overwritten and keys is unchanged. A sprite named c gives -1 and is appended at
            // index 2.
            var i = keys.IndexOf(sprite.name);
            if (i == -1)
            {
                Debug.LogFormat("Adding {0}", sprite.name);
                keys.Add(sprite.name);
                sprites.Add(sprite);
                masks.Add(alpha);
            }
            else
            {
                Debug.LogFormat("Adding {0} at {1}", sprite.name, i);
                sprites[i] = sprite;
                masks[i]   = alpha;
            }
        }
    }

    public void addAlpha(Sprite sprite)
    {
        if (sprite != null)
        {
            checkSpritesAndMasks();

            // The mask is matched by its own name, so it must share its name with its sprite; an
            // unknown name is ignored.
            var i = keys.IndexOf(sprite.name);
            if (i != -1)
            {
                masks[i] = sprite;
            }
        }
    }

    public void checkSpritesAndMasks()
    {
        if (keys == null)
            keys = new List<string>();

        if (sprites == null)
            sprites = new List<Sprite>();

        // Missing slots are filled with the last existing sprite, or null if there is none.
        // Example: 3 keys and sprites [x] become [x, x, x]. Lists longer than keys are not
        // trimmed.
        Sprite last = sprites.Count > 0 ? sprites[sprites.Count - 1] : null;

        while (sprites.Count < keys.Count)
            sprites.Add(last);

        if (masks == null)
            masks = new List<Sprite>();

        last = masks.Count > 0 ? masks[masks.Count - 1] : null;

        while (masks.Count < keys.Count)
            masks.Add(last);
    }

    public void clear()
    {
        // New lists are assigned rather than the old ones being emptied, so any outside reference
        // to an old list keeps its contents.
        masks   = new List<Sprite>();
        sprites = new List<Sprite>();
        keys    = new List<string>();
    }

    /// <summary>
    /// Will look up sprite in sprites, else returns defaultSprite, or errorSprite when no default is given.
    /// Also logging is performed.
    /// </summary>
    /// <returns>Found sprite in sprites or not found error</returns>
    /// <param name="spriteName">sprite name</param>
    public Sprite findSpriteByName(string spriteName, Sprite defaultSprite = null)
    {
        if (sprites != null)
        {
            // Compares the sprites' own names, not keys, and returns the first match in list
            // order.
            foreach (var sprite in sprites)
            {
                if (sprite != null && sprite.name == spriteName) return sprite;
            }
        }

        GameConsole.LogWarningFormat("Sprite '{0}' not found in manager '{1}'", spriteName, gameObject.name);
        // A null defaultSprite falls back to errorSprite, which may itself be null.
        return defaultSprite == null ? errorSprite : defaultSprite;
    }      

    public bool findSpriteAndMaskByName(string spriteName, out Sprite sprite, out Sprite alpha)
    {
        if (sprites != null)
        {
            // Looks up by key, unlike findSpriteByName. If sprites or masks is shorter than the
            // index, the result is null, yet the method still returns true.
            var index = keys.IndexOf(spriteName);
            if (index != -1)
            {
                sprite = sprites.Count > index ? sprites[index] : null;
                alpha  = masks != null && (masks.Count > index) ? masks[index] : null;
                return true;
            }
        }
        sprite = null;
        alpha = null;
        GameConsole.LogWarningFormat("Sprite '{0}' not found in manager '{1}'", spriteName, gameObject.name);
        return false;
    }      

    #region BASIC RETRIEVING

    public static SpriteManager findManagerByName(string managerName)
    {
        if (loadedManagers != null)
        {
            // Linear scan by GameObject name. The first registered match wins, and null means no
            // manager of that name is loaded.
            foreach (var o in loadedManagers)
            {
                if (o.gameObject.name == managerName)
                {
                    return o;
                }
            }
        }

        return null;
    }

    public static SpriteManager findManagerByNameOrAdd(string managerName)
    {
        var manager = SpriteManager.findManagerByName(managerName);
        if (manager == null)
        {
            // The instance is renamed to managerName so later findManagerByName calls match it
            // instead of the "(Clone)" name Unity gives copies.
            var prefab = Resources.Load<GameObject>(managerName);
            if (prefab != null)
            {
                if (prefab.GetComponent<SpriteManager>())
                {
                    var instance = UnityEngine.Object.Instantiate(prefab);
                    instance.name = managerName;

                    manager = instance.GetComponent<SpriteManager>();
                    if (manager != null)
                    {
                        if (loadedManagers == null) 
                            loadedManagers = new List<SpriteManager>();
                        loadedManagers.Add(manager);
                        manager.loadedPrefab = prefab;
                    }
                }
                else
                {
                    // manager stays null on this path, so the caller receives null.
                    Debug.LogErrorFormat("Prefab {0} is not a sprite manager!", managerName);
                }
            }
            else
            {
                // With no prefab, a bare manager with empty lists is returned. Its lookups then
                // yield the given default or null, because errorSprite is unset.
                Debug.LogWarningFormat("Prefab {0} not found! Creating a hollow manager", managerName);
                var go = new GameObject();
                go.name = managerName;
                manager = go.AddComponent<SpriteManager>();
                if (manager != null)
                {
                    if (loadedManagers == null) 
                        loadedManagers = new List<SpriteManager>();
                    loadedManagers.Add(manager);
                }
            }
        }

        return manager;
    }

    /// <summary>
    /// Searches managers in registration order and returns the first sprite with that name, or
    /// null. Unlike findSpriteByName, it logs nothing.
    /// </summary>
    public static Sprite findSpriteInAll(string spriteName)
    {
        if (loadedManagers != null)
        {
            foreach (var o in loadedManagers)
            {
                foreach (var sprite in o.sprites)
                {
                    if (sprite != null && sprite.name == spriteName)
                    {
                        return sprite;
                    }
                }
            }
        }

        return null;
    }

    #endregion


    /// <summary>
    /// Hands the bundle URL and version from ResourceManager to AssetBundleLoader along with the
    /// two callbacks below. The resulting manager is delivered to OnAssetBundleLoaded rather than
    /// returned here.
    /// </summary>
    public void initializeLoader(string managerName)
    {
        var instance = ResourceManager.Instance;
        var info = instance.findAssetInfoByName(managerName);
        if (info != null)
        {
            var go = new GameObject("loader-" + managerName);
            AssetBundleLoader.Load(go, info.assetBundleURL, info.assetBundleVersion, OnAssetBundleLoaded, OnAssetBundleError);
        }
        else
        {
            Debug.LogError("No asset ref found for manager: " + managerName);
        }
    }

    void OnAssetBundleLoaded(AssetBundle bundle)
    {
        SpriteManager manager = null;
        // The bundle's main asset must be a GameObject carrying a SpriteManager. The clone keeps
        // the asset's name so it can be found by name.
        var go = bundle.mainAsset as UnityEngine.GameObject;
        if (go.GetComponent<SpriteManager>())
        {
            var inst = UnityEngine.Object.Instantiate(go);
            inst.name = go.name;
            manager = inst.GetComponent<SpriteManager>();
            if (manager != null)
            {
                if (loadedManagers == null) 
                    loadedManagers = new List<SpriteManager>();
                // Contains skips a manager that is already registered, for instance one its own
                // Awake added during instantiation.
                if (!loadedManagers.Contains(manager))
                    loadedManagers.Add(manager);
            }
        }
    }

    void OnAssetBundleError(string error)
    {
        Debug.LogError(error);
    }

    /// <summary>
    /// Each accessor calls findManagerByNameOrAdd on every access. The first use may load the
    /// Resources prefab; later uses scan loadedManagers.
    /// </summary>
    public static SpriteManager Equippment { get { return SpriteManager.findManagerByNameOrAdd("equippment"); } }
    public static SpriteManager Consumables { get { return SpriteManager.findManagerByNameOrAdd("consumables"); } }
    public static SpriteManager Essences { get { return SpriteManager.findManagerByNameOrAdd("essences"); } }
    public static SpriteManager Characters { get { return SpriteManager.findManagerByNameOrAdd("characters"); } }
    public static SpriteManager Effects { get { return SpriteManager.findManagerByNameOrAdd("effects"); } }
    public static SpriteManager Skills { get { return SpriteManager.findManagerByNameOrAdd("skills"); } }

    /// <summary>
    /// Creates a bare manager named "empty" on first use without consulting Resources, unlike the
    /// accessors above.
    /// </summary>
    public static SpriteManager empty
    {
        get
        {
            var inst = findManagerByName("empty");
            if (inst == null)
            {
                var go = new GameObject();
                go.name = "empty";
                inst = go.AddComponent<SpriteManager>();
                if (loadedManagers == null) 
                    loadedManagers = new List<SpriteManager>();
                loadedManagers.Add(inst);
            }
            return inst;
        }
    }
}
