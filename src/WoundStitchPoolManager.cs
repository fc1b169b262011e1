/*
 * Pools stitch GameObjects by StitchTypeId, in the same way as the wound pool. Awake files the
 * serialized inactivePool objects into shuffled per-type lists. spawn takes one object from its
 * type's list, or instantiates the first matching prefab into a container object, and records it
 * in activePool. store, and poolReset on a game reset, deactivate objects, move them back to their
 * type's list and parent them under root.
 */
using System.Collections.Generic;
using UnityEngine;

public class WoundStitchPoolManager : MonoBehaviour {
    static WoundStitchPoolManager _instance;

    /// <summary>
    /// Looks up the scene's instance on first access and caches it.
    /// </summary>
    public static WoundStitchPoolManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(WoundStitchPoolManager)) as WoundStitchPoolManager;
            }

            return _instance;
        }
    }

    [System.Serializable]
    public class GOPool {
        public int size;
        public GameObject prefab;
    }

    public List<GOPool> Pools;
    [HideInInspector]
    public GameObject root;
    //The number objects to create in each pool
    public int defaultSize = 10;

    [SerializeField]
    public List<GameObject> inactivePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> activePool = new List<GameObject>();
    Dictionary<StitchTypeId, List<GameObject>> poolDict = new Dictionary<StitchTypeId, List<GameObject>>();

    void Awake() {
        int arrSize = System.Enum.GetValues(typeof(StitchTypeId)).Length;

        // Types are read as 0..count-1, so StitchTypeId values must run contiguously from zero.
        for (int i = 0; i < arrSize; i++) {
            poolDict.Add((StitchTypeId)i, new List<GameObject>());
        }


        for (int i = 0; i < inactivePool.Count; i++) {
            Stitch stitch = inactivePool[i].GetComponent<Stitch>();
            // A preplaced object without a Stitch component throws here.
            poolDict[stitch.stitchType].Add(stitch.gameObject);
        }

        // The serialized list only seeds poolDict; from here on, the per-type lists hold idle
        // objects.
        inactivePool.Clear();
        activePool.Clear();

        foreach (KeyValuePair<StitchTypeId, List<GameObject>> pair in poolDict) {
            pair.Value.Shuffle<GameObject>();
        }
    }

    void OnEnable() {
        GameLogic.onGameReset += poolReset;
    }

    void OnDisable() {
        GameLogic.onGameReset -= poolReset;
    }

    //Only used internally to add a new pool to the library
    public void addPool(GameObject go) {
        GOPool gop = new GOPool();
        // New entries take defaultSize as their size.
        gop.size = defaultSize;
        gop.prefab = go;
        Pools.Add(gop);
    }

    //Clears out all the pools
    public void clearPools() {
        // Replaces both named hierarchies with a fresh root and empties inactivePool and poolDict,
        // so spawn and store then find no type lists.
        root = GameObject.Find("WoundStitchPool");
        if (root) {
            DestroyImmediate(root);
        }

        GameObject instancesPool = GameObject.Find("newInstancesWoundStitchPool");
        if (instancesPool) {
            DestroyImmediate(instancesPool);
        }

        root = new GameObject();
        root.transform.position = Vector3.zero;
        root.name = "WoundStitchPool";

        inactivePool.Clear();
        poolDict.Clear();
    }

    //Gets inactive object gameobject
    public GameObject spawn(StitchTypeId id) {
        List<GameObject> itemList = poolDict[id];

        // An empty type list falls back to createInstance, which may return null.
        if (itemList.Count == 0) {
            return createInstance(id);
        }

        // Last item of the shuffled list.
        GameObject go = itemList[itemList.Count - 1];
        itemList.Remove(go);

        activePool.Add(go);
        go.SetActive(true);

        return go;
    }

    public bool IsFromActivePool(GameObject go) {
        for (int i = 0; i < activePool.Count; i++) {
            if (activePool[i] == go)
                return true;
        }

        return false;
    }

    //Sets it to inactive and parents to main pool object
    public void store(GameObject go) {
        go.SetActive(false);

        Stitch stitch = go.GetComponent<Stitch>();

        activePool.Remove(go);
        // Rejoins the list for its own Stitch type, so go must carry a Stitch component.
        poolDict[stitch.stitchType].Add(go);
        go.transform.parent = root.transform;
    }

    GameObject createInstance(StitchTypeId id) {
        foreach (GOPool gop in Pools) {
            StitchTypeId gameObjectId = gop.prefab.GetComponent<Stitch>().stitchType;
            if (gameObjectId == id) {
                GameObject go = GameObject.Instantiate(gop.prefab);
                // The container is created on first use and shared by later instances.
                GameObject instancesContainer = GameObject.Find("newInstancesWoundStitchPool");

                if (instancesContainer == null) {
                    instancesContainer = new GameObject("newInstancesWoundStitchPool");
                }

                go.transform.parent = instancesContainer.transform;
                activePool.Add(go);
                return go;
            }
        }

        return null;
    }

    void poolReset() {
        // Walks backwards so removals do not skip entries; null slots are skipped silently and
        // stay in the list.
        for (int i = activePool.Count - 1; i >= 0; i--) {
            if (activePool[i] == null) {
                continue;
            }
            GameObject go = activePool[i];

            Stitch stitch = go.GetComponent<Stitch>();
            if (stitch != null) {
                go.SetActive(false);

                activePool.Remove(go);
                poolDict[stitch.stitchType].Add(go);

                go.transform.parent = root.transform;
            }
        }
    }
}
