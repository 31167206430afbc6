/*
 * Controls one pooled C4 charge. Each enable caches components once, makes the body kinematic,
 * shows the mesh and registers in RemoteControlC4.SpawnedC4List, which OnDisable leaves. ThrowC4
 * releases it with a push along forward plus up, and a contact freezes it aligned to the contact
 * normal. DestroyC4 hides it, spawns a pooled explosion there and calls DelayDisable(1) on its
 * OnlyDisableAfterSeconds.
 */
using System.Collections.Generic;
using UnityEngine;


public class C4 : MonoBehaviour
{

    public float Multiplier = 200;

    bool Destroyed;

    OnlyDisableAfterSeconds OnlyDisable;

    Rigidbody myBody;

    bool Initialized;

    MeshRenderer MyMesh;

    Vector3 SavedNormal;

    void Initialize()
    {
        OnlyDisable = GetComponent<OnlyDisableAfterSeconds>();
        myBody = GetComponent<Rigidbody>();
        MyMesh = GetComponent<MeshRenderer>();
        Initialized = true;
    }

    private void OnEnable()
    {
        if (!Initialized) { Initialize(); }
        Destroyed = false;
        myBody.isKinematic = true;
        MyMesh.enabled = true;

        RemoteControlC4.SpawnedC4List.Add(this);
    }

    private void OnDisable()
    {
        RemoteControlC4.SpawnedC4List.Remove(this);
    }

    [ContextMenu("coco")]
    public void ThrowC4()
    {
        myBody.isKinematic = false;

        myBody.AddForce((transform.forward + transform.up) * Multiplier);
    }

    public void DestroyC4()
    {
        MyMesh.enabled = false;

        GameObject MyLight = PoolingManager.Instantiate(PooledObjectType.FireExplosion);

        if (MyLight != null)
        {
            MyLight.transform.position = transform.position;

            MyLight.transform.eulerAngles = SavedNormal;

            MyLight.GetComponent<AudioSource>().Play();
            MyLight.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2f);
        }

        OnlyDisable.DelayDisable(1);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!Destroyed)
        {
            SavedNormal = collision.contacts[0].normal;

            // The normal's components are used as Euler angles with 90 added to y, so a floor
            // normal (0,1,0) gives (0,91,0), which also orients the explosion later.
            SavedNormal.y += 90;

            transform.eulerAngles = SavedNormal;

            myBody.isKinematic = true;
        }
    }
}
