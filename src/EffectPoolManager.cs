/*
 * Pools effect GameObjects by EffectId: one list of stored, inactive instances per id, plus
 * activePool for everything handed out. spawn takes a stored instance, else restarts the earliest
 * active one of that id, else instantiates a prefab from Pools. store, StoreAll and the
 * onGameReset handler move objects back, deactivated and parented under root. Objects in
 * inactivePool before Awake are sorted into the per-id lists there, each told apart by its Effect
 * component's EffectId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EffectPoolManager : MonoBehaviour
{
    private static EffectPoolManager _instance;

    public static EffectPoolManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = (EffectPoolManager)FindObjectOfType(typeof(EffectPoolManager));
            }

            return _instance;
        }
    }

    [Serializable]
    public class GOPool
    {
        public int size;
        public GameObject prefab;
    }

    public List<GOPool> Pools;
    [HideInInspector]
    public GameObject root;

    public int defaultSize = 10;

    [SerializeField]
    public List<GameObject> inactivePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> activePool = new List<GameObject>();

    Dictionary<EffectId, List<GameObject>> poolDict = new Dictionary<EffectId, List<GameObject>>();


    void Awake()
    {
        // Keys are made by casting 0 to count-1, so EffectId values must run from 0 without gaps,
        // or spawn finds no list for some ids.
        int totalIds = Enum.GetValues(typeof(EffectId)).Length;
        for(int i = 0; i < totalIds; i++)
        {
            poolDict.Add((EffectId)i, new List<GameObject>());
        }

        for(int i = 0; i < inactivePool.Count; i++)
        {
            Effect effect = inactivePool[i].GetComponent<Effect>();
            poolDict[effect.EffectId].Add(effect.gameObject);
        }

        inactivePool.Clear();
        activePool.Clear();

        foreach(KeyValuePair<EffectId, List<GameObject>> keyValuePair in poolDict)
        {
            keyValuePair.Value.Shuffle();
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled manager takes no part in game resets.
        GameLogic.onGameReset += poolReset;
    }

    void OnDisable()
    {
        GameLogic.onGameReset -= poolReset;
    }

    public void addPool(GameObject go)
    {
        GOPool p = new GOPool();
        p.size = defaultSize;
        p.prefab = go;
        Pools.Add(p);
    }

    public void clearPools()
    {
        // root is assigned only here in the shown code, and store, StoreAll and poolReset parent
        // objects under it.
        root = GameObject.Find("EffectPool");
        if (root)
        {
            DestroyImmediate(root);
        }

        GameObject po = GameObject.Find("newInstancesEffectsPool");
        if (po)
        {
            DestroyImmediate(po);
        }

        root = new GameObject();
        root.transform.position = Vector3.zero;
        root.name = "EffectPool";

        inactivePool.Clear();
        poolDict.Clear();
    }

    public GameObject spawn(EffectId id)
    {
        List<GameObject> pool = poolDict[id];

        // When the pool for this id is empty, the oldest active effect of that id is reused; with
        // none active, a new one is made from Pools.
        if(pool.Count == 0)
        {
            for(int i = 0; i < activePool.Count; i++)
            {
                GameObject possibleRecycledGo = activePool[i];
                Effect recycledGoEffect = possibleRecycledGo.GetComponent<Effect>();

                if(recycledGoEffect != null &&  recycledGoEffect.EffectId == id)
                {
                    //Recycle will still be on top (last in the list) so that it is the last once to be recycled
                    possibleRecycledGo.SetActive(false);
                    activePool.Remove(possibleRecycledGo);
                    activePool.Add(possibleRecycledGo);
                    // Turning the object off and on again runs its OnDisable and OnEnable,
                    // restarting the reused effect.
                    possibleRecycledGo.SetActive(true);

                    return possibleRecycledGo;
                }
            }
        }
        else
        {
            // Taken from the end; store appends, so the most recently stored instance is reused
            // first.
            GameObject go = pool[pool.Count - 1];
            pool.Remove(go);
            activePool.Add(go);
            go.SetActive(true);

            return go;
        }

        return createInstance(id);
    }

    public void store(GameObject go)
    {
        // go must have an Effect component, whose EffectId picks the list it returns to.
        go.SetActive(false);
        Effect effect = go.GetComponent<Effect>();

        activePool.Remove(go);
        poolDict[effect.EffectId].Add(go);
        go.transform.parent = root.transform;
    }

    public void StoreAll()
    {
        // Walks backwards because Remove shrinks activePool; null entries and objects without an
        // Effect stay in it.
        for (int i = activePool.Count-1; i >= 0; i--)
        {
            if (activePool[i] == null)
            {
                continue;
            }

            GameObject go = activePool[i];
            Effect effect = go.GetComponent<Effect>();

            if(effect != null)
            {
                go.SetActive(false);
                activePool.Remove(go);
                poolDict[effect.EffectId].Add(go);
                go.transform.parent = root.transform;
            }
        }
    }

    GameObject createInstance(EffectId id)
    {
        foreach (GOPool p in Pools)
        {
            // Every Pools prefab must carry an Effect; the first one whose id matches is used.
            EffectId goId = p.prefab.GetComponent<Effect>().EffectId;
            if (goId == id)
            {
                GameObject go = Instantiate(p.prefab);
                // New instances go under a container found by name, made on first use, and move
                // under root only when stored; the clone keeps the prefab's active state.
                GameObject goP = GameObject.Find("newInstancesEffectsPool");
                if (goP == null)
                {
                    goP = new GameObject("newInstancesEffectsPool");
                }

                go.transform.parent = goP.transform;
                activePool.Add(go);

                return go;
            }
        }
        return null;
    }

    void poolReset()
    {
        // Unlike StoreAll, nulls are logged and activePool is emptied afterwards, so null and
        // Effect-less entries are dropped rather than kept.
        for (int i = activePool.Count-1; i >= 0; i--)
        {
            if(activePool[i] == null)
            {
                Debug.LogError("EffectPoolManager:poolReset() error. Found a null reference in idx = " + i);
                continue;
            }

            GameObject go = activePool[i];
            Effect effect = go.GetComponent<Effect>();

            if(effect != null)
            {
                go.SetActive(false);
                poolDict[effect.EffectId].Add(go);
                go.transform.parent = root.transform;
            }
        }

        activePool.Clear();
    }
}
