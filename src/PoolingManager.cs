/*
 * Keeps fixed-size pools of prefab instances built in Start and hands them out in ring order
 * instead of instantiating at runtime. Each pool's position in objects must equal the matching
 * PooledObjectType value. A request returns the instance at currentIndex only if it is inactive.
 * Otherwise the plain overload returns null, while the overload with a ValidationMethod scans the
 * whole pool and recycles the first instance the callback accepts.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class PoolingManager : MonoBehaviour
{
    [Serializable]
    public class PooledObject
    {
        public GameObject prefab;
        public int maxInstances;
        public GameObject[] instances;

        [HideInInspector]
        public int currentIndex;
    }

    public PooledObject[] objects;

    private static PoolingManager instance;

    public delegate bool ValidationMethod(GameObject g);

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        CreatePools();
    }

    private void CreatePools()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].instances = new GameObject[objects[i].maxInstances];
            for (int j = 0; j < objects[i].maxInstances; j++)
            {
                var go = Instantiate(objects[i].prefab);
                go.name += "(" + j + ")";
                // Switching each instance on and back off runs its Awake and enable handlers at
                // load time rather than on its first hand-out.
                Enable(go);
                Disable(go);
                objects[i].instances[j] = go;
            }
        }
    }

    public void Disable(GameObject go)
    {
        go.SetActive(false);
    }
    
    public void Enable(GameObject go)
    {
        go.SetActive(true);
    }
    
    public static GameObject Instantiate(PooledObjectType objectType)
    {
        return instance.Instantiate((int) objectType);
    }
    
    private GameObject Instantiate(int objectIndex)
    {
        // Only the slot at currentIndex is checked; if it is still active, null is returned even
        // when other slots are free.
        if(objects[objectIndex].instances.Length > 0 && !objects[objectIndex].instances[objects[objectIndex].currentIndex].activeSelf)
        {
            var currentIndex = objects[objectIndex].currentIndex;
            // Advances with wrap-around; for example, with maxInstances 4 the index goes from 3
            // back to 0.
            objects[objectIndex].currentIndex = ++objects[objectIndex].currentIndex % objects[objectIndex].maxInstances;
            Enable(objects[objectIndex].instances[currentIndex]);
            return objects[objectIndex].instances[currentIndex];
        }

        return null;
    }

    public static GameObject Instantiate(PooledObjectType objectType, ValidationMethod forceIf)
    {
        return instance.Instantiate((int) objectType, forceIf);
    }
    
    private GameObject Instantiate(int objectIndex,  ValidationMethod forceIf)
    {
        if(objects[objectIndex].instances.Length > 0)
        {
            if (!objects[objectIndex].instances[objects[objectIndex].currentIndex].activeSelf)
            {
                var currentIndex = objects[objectIndex].currentIndex;
                objects[objectIndex].currentIndex = ++objects[objectIndex].currentIndex % objects[objectIndex].maxInstances;
                Enable(objects[objectIndex].instances[currentIndex]);
                return objects[objectIndex].instances[currentIndex];
            }
            else
            {
                for (int i = 0; i < objects[objectIndex].instances.Length; i++)
                {
                    if (forceIf(objects[objectIndex].instances[i]))
                    {
                        // The ring continues from the recycled slot, which is now active, so later
                        // plain requests return null until that instance is deactivated.
                        objects[objectIndex].currentIndex = i;
                        // Deactivating then reactivating runs the object's disable and enable
                        // handlers, so the reused instance resets as if it were freshly taken.
                        Disable(objects[objectIndex].instances[i]);
                        Enable(objects[objectIndex].instances[i]);
                        return objects[objectIndex].instances[i];
                    }
                }
            }
        }

        return null;
    }
}
