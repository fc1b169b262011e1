/*
 * Recycles wound GameObjects per WoundTypeId. Awake sorts the serialized inactivePool objects into
 * per-type lists and shuffles each one. spawn hands out the last object of a type's list, or
 * instantiates a matching prefab when the list is empty, and tracks it in activePool. store and
 * the game-reset handler deactivate objects, return them to their type's list and reparent them
 * under root.
 */
using System.Collections.Generic;
using UnityEngine;

public class WoundPoolManager : MonoBehaviour {
    static WoundPoolManager _instance;

    /// <summary>
    /// Finds the scene instance on first access and caches it; returns null if none exists.
    /// </summary>
    public static WoundPoolManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(WoundPoolManager)) as WoundPoolManager;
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
    Dictionary<WoundTypeId, List<GameObject>> poolDict = new Dictionary<WoundTypeId, List<GameObject>>();

    void Awake() {
        // One list per enum value; the cast expects values to run contiguously from zero.
        int arrSize = System.Enum.GetValues(typeof(WoundTypeId)).Length;

        for (int i = 0; i < arrSize; i++) {
            poolDict.Add((WoundTypeId)i, new List<GameObject>());
        }

        for (int i = 0; i < inactivePool.Count; i++) {
            Wound wound = inactivePool[i].GetComponent<Wound>();
            // Every preplaced object needs a Wound component whose type has a list.
            poolDict[wound.woundType].Add(wound.gameObject);
        }

        inactivePool.Clear();
        activePool.Clear();

        foreach (KeyValuePair<WoundTypeId, List<GameObject>> pair in poolDict) {
            // Shuffling makes the take-from-the-end order in spawn random for each type.
            pair.Value.Shuffle<GameObject>();
        }
    }

    void OnEnable() {
        // Subscribed only while enabled, so resets are ignored while the pool is disabled.
        GameLogic.onGameReset += poolReset;
    }

    void OnDisable() {
        GameLogic.onGameReset -= poolReset;
    }

    //Only used internally to add a new pool to the library
    public void addPool(GameObject go) {
        GOPool gop = new GOPool();
        gop.size = defaultSize;
        gop.prefab = go;
        Pools.Add(gop);
    }

    //Clears out all the pools
    public void clearPools() {
        // Destroys the old root and new-instance container found by name, then builds a fresh
        // empty root; poolDict is left with no type keys.
        root = GameObject.Find("WoundPool");
        if (root) {
            DestroyImmediate(root);
        }

        GameObject instancesPool = GameObject.Find("newInstancesWoundPool");
        if (instancesPool) {
            DestroyImmediate(instancesPool);
        }

        root = new GameObject();
        root.transform.position = Vector3.zero;
        root.name = "WoundPool";

        inactivePool.Clear();
        poolDict.Clear();
    }

    //Gets inactive object gameobject
    public GameObject spawn(WoundTypeId id) {
        List<GameObject> itemList = poolDict[id];

        if (itemList.Count == 0) {
            // Instantiated objects join activePool but enter a type list only when stored.
            return createInstance(id);
        }

        // Takes the last item, which is the next one in the shuffled order.
        GameObject go = itemList[itemList.Count - 1];
        itemList.Remove(go);

        activePool.Add(go);
        go.SetActive(true);

        return go;
    }

    /// <summary>
    /// Linear scan of activePool by reference.
    /// </summary>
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

        Wound wound = go.GetComponent<Wound>();

        activePool.Remove(go);
        // The object's Wound type decides which list it rejoins; root must already exist.
        poolDict[wound.woundType].Add(go);
        go.transform.parent = root.transform;
    }

    GameObject createInstance(WoundTypeId id) {
        // Uses the first Pools entry whose prefab has the requested type; returns null if none
        // does.
        foreach (GOPool gop in Pools) {
            WoundTypeId gameObjectId = gop.prefab.GetComponent<Wound>().woundType;
            if (gameObjectId == id) {
                GameObject go = Instantiate(gop.prefab);
                GameObject instancesContainer = GameObject.Find("newInstancesWoundPool");

                if (instancesContainer == null) {
                    instancesContainer = new GameObject("newInstancesWoundPool");
                }

                go.transform.parent = instancesContainer.transform;
                activePool.Add(go);
                return go;
            }
        }

        return null;
    }

    void poolReset() {
        // Walks backwards because matching entries are removed during the loop; null entries are
        // logged and kept, and objects without a Wound stay active.
        for (int i = activePool.Count - 1; i >= 0; i--) {
            if (activePool[i] == null) {
                Debug.LogError("WoundPoolManager:poolReset() error. Found a null reference in idx = " + i);
                continue;
            }
            GameObject go = activePool[i];

            Wound wound = go.GetComponent<Wound>();
            if (wound != null) {
                go.SetActive(false);

                activePool.Remove(go);
                poolDict[wound.woundType].Add(go);

                go.transform.parent = root.transform;
            }
        }
    }
}
