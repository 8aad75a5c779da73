/*
 * Pools GameObjects under a type key and a name key so they can be reused instead of
 * re-instantiated. Prefabs are registered with AddObjectPrefab. GetObject first hands out a parked
 * instance and only instantiates a registered prefab when that pool is empty, naming the copy
 * after the identifier so StoreObject later files it under the same key. StoreObject deactivates
 * an object and parks it under this manager. Update ages timed entries and destroys the expired
 * ones, and it resets the per-frame counters that GetObjectAsync and the staggered destroy depend
 * on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class AbstractObjectInstanceManager : MonoBehaviour {

    /// <summary>
    /// Pairs a pooled object with the type key it was pooled under and a countdown; Update destroys
    /// it once the countdown runs out.
    /// </summary>
    private class TimedRemoveObject
    {
        public TimedRemoveObject(string objectType, GameObject gObj, float timeToLive)
        {
            this.ObjectType = objectType;
            this.TimedObject = gObj;
            this.TimeToLive = timeToLive;
        }


        public string ObjectType
        {
            get;
            private set;
        }

        public string ObjectName
        {
            get { return TimedObject.name; }
        }

        public GameObject TimedObject
        {
            get;
            private set;
        }

        public float TimeToLive
        {
            get;
            private set;
        }

        /// <summary>
        /// Subtracts this frame's delta time and reports true at zero or below, so 0.5 seconds left
        /// at 0.02 per frame expires on the 25th tick.
        /// </summary>
        public bool Tick()
        {
            TimeToLive -= Time.deltaTime;
            
            return TimeToLive <= 0;
        }

        /// <summary>
        /// Shared delay for the next scheduled destroy. Update sets it back to zero each frame and
        /// each Destroy adds one frame's delta, so objects expiring together get delays of 0, 0.02
        /// and 0.04 seconds at 0.02 per frame.
        /// </summary>
        public static float destroyDelta;

        public void Destroy()
        {
            UnityEngine.Object.Destroy(TimedObject, destroyDelta);
            destroyDelta += Time.deltaTime;
            // ObjectName reads TimedObject.name, so callers must read it before this call clears
            // the reference.
            TimedObject = null;
        }
    }

    /// <summary>
    /// Counts GetObjectAsync calls made since the last Update and is used to push later calls in
    /// the same frame to later frames.
    /// </summary>
    private int asyncGetCount;

    private Dictionary<string, Dictionary<string, GameObject>> objectPrefabs = new Dictionary<string, Dictionary<string, GameObject>>();
    /// <summary>
    /// Parked inactive instances keyed by type and then by object name; each list is served from
    /// index 0, first stored first out.
    /// </summary>
    private Dictionary<string, Dictionary<string, List<GameObject>>> storedInstancedObjects = new Dictionary<string, Dictionary<string,List<GameObject>>>();

    private List<TimedRemoveObject> timedRemoveObjectList = new List<TimedRemoveObject>();

    private void Update() {
        // Resetting here makes both throttles per-frame, so async delays and destroy staggering
        // start from zero again every frame.
        asyncGetCount = 0;
        TimedRemoveObject.destroyDelta = 0;

        for (int i = 0; i < timedRemoveObjectList.Count; i++) {
            if (timedRemoveObjectList[i].Tick())
            {
                // The pooled reference is removed first, while TimedObject is still set, so
                // GetObject cannot hand out an object that is being destroyed.
                storedInstancedObjects[timedRemoveObjectList[i].ObjectType][timedRemoveObjectList[i].ObjectName].Remove(timedRemoveObjectList[i].TimedObject);
                timedRemoveObjectList[i].Destroy();
                timedRemoveObjectList.RemoveAt(i);
                // RemoveAt shifted the next entry into index i, so stepping back keeps that entry
                // from being skipped this frame.
                i--;

            }
        }
    }

    /// <summary>
    /// Only the first prefab registered under a given type and name is kept, and later ones with
    /// the same name are ignored.
    /// </summary>
    public void AddObjectPrefab(string objectType, GameObject objectPrefab) {
        if (!objectPrefabs.ContainsKey(objectType)) {
            objectPrefabs.Add(objectType, new Dictionary<string, GameObject>());
            objectPrefabs[objectType].Add(objectPrefab.name, objectPrefab);
        }else if (!objectPrefabs[objectType].ContainsKey(objectPrefab.name)){
            objectPrefabs[objectType].Add(objectPrefab.name, objectPrefab);
        } 
    }

    /// <summary>
    /// frame is the number of frames to wait before parking the object; the default is 1 and 0
    /// parks it at once.
    /// </summary>
    public void StoreObject(string objectType, GameObject instancedObject, int frame = 1)
    {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(StoreObjectCoroutine(objectType, instancedObject, frame));
        } else {
            // Coroutines cannot be started on an inactive GameObject, so the enumerator is stepped
            // to the end here. The null yields pass instantly and the object is parked
            // synchronously.
            IEnumerator storeRoutine = this.StoreObjectCoroutine(objectType, instancedObject, frame);
            while (storeRoutine.MoveNext()) { }
        }
    }

    private System.Collections.IEnumerator StoreObjectCoroutine(string objectType, GameObject instancedObject, int frame) {
        for (int i = 0; i < frame; i++) {
            yield return null;
        }

        instancedObject.SetActive(false);
        instancedObject.transform.parent = transform;

        // The object's current name is the pool key and must match the identifier later passed to
        // GetObject.
        if (!storedInstancedObjects.ContainsKey(objectType))
        {
            List<GameObject> qGobj = new List<GameObject>();
            qGobj.Add(instancedObject);
            storedInstancedObjects.Add(objectType, new Dictionary<string, List<GameObject>>());
            storedInstancedObjects[objectType].Add(instancedObject.name, qGobj);
        }
        else if (!storedInstancedObjects[objectType].ContainsKey(instancedObject.name))
        {
            List<GameObject> qGobj = new List<GameObject>();
            qGobj.Add(instancedObject);
            storedInstancedObjects[objectType].Add(instancedObject.name, qGobj);
        }
        else
        {
            storedInstancedObjects[objectType][instancedObject.name].Add(instancedObject);
        }
    }

    public GameObject GetObject(string objectType, string objectIdentifier)
    {
        GameObject gameObject = null;
        try
        {

            if (storedInstancedObjects.ContainsKey(objectType) && 
                storedInstancedObjects[objectType].ContainsKey(objectIdentifier) && 
                storedInstancedObjects[objectType][objectIdentifier].Count > 0)
            {
                gameObject = storedInstancedObjects[objectType][objectIdentifier][0];
                storedInstancedObjects[objectType][objectIdentifier].RemoveAt(0);
                
                gameObject.transform.parent = null;
                gameObject.SetActive(true);

                // Any pending timed removal for this object is dropped so that Update does not
                // destroy it while it is in use.
                for (int i = 0; i < timedRemoveObjectList.Count; i++)
                {
                    if (timedRemoveObjectList[i].TimedObject.Equals(gameObject))
                    {
                        timedRemoveObjectList.RemoveAt(i);
                        break;
                    }
                }
            }
            else if (objectPrefabs.ContainsKey(objectType))
            {
                if (objectPrefabs[objectType].ContainsKey(objectIdentifier))
                {
                    // Instantiate adds a clone suffix to the name, so the copy is renamed to the
                    // identifier and will be pooled under the same key when stored.
                    gameObject =  Instantiate(objectPrefabs[objectType][objectIdentifier], Vector3.zero, Quaternion.identity) as GameObject;
                    gameObject.name = objectIdentifier;
                }
            }
        }
        catch (Exception) {
            Debug.LogError("Error Spawning Object: " + objectIdentifier + "(" + objectType + ")"); 
        }

        return gameObject;
    }

    public void GetObjectAsync(string objectType, string objectIdentifier, System.Action<GameObject> asyncResult) {
        // The count goes up before StartCoroutine because the coroutine body runs up to its first
        // yield immediately and reads it.
        this.asyncGetCount++;
        StartCoroutine(GetObjectAsyncCoroutine(objectType, objectIdentifier, asyncResult));
    }

    private System.Collections.IEnumerator GetObjectAsyncCoroutine(string objectType, string objectIdentifier, System.Action<GameObject> asyncResult)
    {
        // Adds one frame of delay per four calls this frame: calls 1 to 3 run at once (floor of
        // 0.25, 0.5 and 0.75 is 0), calls 4 to 7 wait one frame and call 8 waits two.
        int frameCount = Mathf.FloorToInt(this.asyncGetCount * 0.25f);

        for (int i = 0; i < frameCount; i++) {
            yield return null;
        }

        // Without a callback nothing is fetched, and a null result from GetObject is not passed
        // on.
        if (asyncResult != null)
        {
            GameObject gobj = this.GetObject(objectType, objectIdentifier);

            if (gobj != null)
            {
                asyncResult(gobj);
            }
        }
    }
}
