/*
 * Shows one UI pack at a time under this object and replaces the previous one. The string overload
 * of changePack stores the callbacks and loads the prefab asynchronously from
 * "Packs/<name>/<name>". OnUIPackLoaded instantiates the loaded prefab through createPack, swaps
 * it in with the UIPack overload, then raises OnFinished. createPack can also pick a prefab from
 * the packs array by name or at random.
 */
using UnityEngine;

public class BattlePackSelector : MonoBehaviour
{
    [HideInInspector]
    public UIPack currentUIPack;
    [HideInInspector]
    public UIPack oldUIPack;

    public GameObject[] packs;
    [HideInInspector]
    public string BundleURL;
    [HideInInspector]
    public string AssetName;
    [HideInInspector]
    public int version;
    [HideInInspector]
    public float maximumTimeToDownload = 5;
    [HideInInspector]
    public bool startedBundleDownloading;
    [HideInInspector]
    public float timeSinceDownloadStarted;

    [HideInInspector]
    public GameObject webUIPackGamePrefab;
    [HideInInspector]
    public int editorOnlyTabIndex;

    private UIPack _packToFadeOut;
    private string _savedUIPackName;

	public delegate void Handler();
    public event Handler OnFinished;
    public event Handler OnFailed;


	private void Start()
	{
	}


    public void changePack(string packName, Handler finished=null, Handler failed=null)
	{

        // Plain assignment replaces every earlier subscriber, and a null argument clears the
        // event.
        OnFinished = finished;
        OnFailed = failed;


        UIPack pack = null;
        // pack is never assigned before this check, so every call goes through the async loader.
        if(pack == null)
        {
            _savedUIPackName = packName;
            

            // For "Forest", the resource path is "Packs/Forest/Forest".
            ResourseAsyncLoader.NewLoader("Packs/"+packName+"/"+packName, OnUIPackLoaded, showOverlay: false);
        }
        else
        {
            changePack(pack);
        }
        
	}

    private void OnUIPackLoaded(Object obj, GameObject spawnedObject)
    {
        
        GameObject go = obj as GameObject;
        if (go)
        {
            // If a pack was already shown, changePack also calls callFinished, so OnFinished runs
            // twice for that load.
            UIPack pack = createPack(go);
            changePack(pack);
            callFinished();
        }
    }

    private void OnUIPackLoadError()
    {
    }

    private void callFinished()
    {
        if (OnFinished != null) 
        {
		    OnFinished.Invoke();
        }

    }
    private void callFailed()
    {
        if (OnFailed != null)
        {
            OnFailed.Invoke();
        }
    }

    private GameObject findUIPackPrefab(string packName)
    {
        foreach (GameObject theObject in packs)
        {
            if (packName == theObject.name)
            {
                return theObject;
            }
        }

        return null;
    }

    public UIPack createPack(GameObject prefab)
    {
        GameObject miniGameObject = Instantiate(prefab);
        // Reparenting keeps world position, so the prefab's local position is saved first and
        // restored afterwards.
        Vector3 localPos = miniGameObject.transform.localPosition;

        miniGameObject.transform.parent = this.transform;
        miniGameObject.transform.localScale = Vector3.one;
        miniGameObject.transform.localPosition = localPos;

        UIPack pack = miniGameObject.GetComponent<UIPack>();
        if (pack)
        {
            pack.Randomize();
        }

        return pack;
    }

    public UIPack createPack(string packName)
    {
        GameObject prefab = findUIPackPrefab(packName);

        if (prefab)
        {
            return createPack(prefab);
        }
        else if(string.IsNullOrEmpty(packName))
        {
            // An empty or null name picks a random prefab; with 3 packs, Range(0, 3) gives index
            // 0, 1 or 2. An unknown non-empty name returns null.
            return createPack(packs[Random.Range(0, packs.Length)]);
        }

        return null;
    }

    public void changePack(UIPack pack)
    {
        if (currentUIPack)
        {
            _packToFadeOut = currentUIPack;
            // Passing the current pack again keeps it alive rather than destroying it.
            if (_packToFadeOut != pack)
            {
                Destroy(_packToFadeOut.gameObject);
            }
            callFinished();
        }

        // oldUIPack may refer to a pack that was just destroyed, so Unity's null check on it then
        // returns false.
        oldUIPack = currentUIPack;
        currentUIPack = pack;

        if (currentUIPack)
        {
            currentUIPack.gameObject.SetActive(true);
        }
    }
}
