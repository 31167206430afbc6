// The scene: the prop prefabs under Resources "Props/<name>" that PropsSpawner streams from "propsdata", what a
// hit hydrant loads (Resources "HydrantParticle" and "water"), and a breakable fence by Market Street (DestroyableTarget).
using UnityEngine;
using static Designer;

public static partial class GameScene
{
    public static GameObject Fence;

    static void BuildProps()
    {
        Fence = BreakableFence(new Vector3(StreetX + 7f, Ground, 20f));
        GameObject hydrant = Prop("Hydrant", false);
        hydrant.AddComponent<Hydrant>();
        Resources.Register("Props/Hydrant", hydrant);
        Resources.Register("Props/StreetLamp", Prop("StreetLamp", true));
        GameObject spray = Obj("HydrantParticle", null, null, typeof(ParticleSystem));
        Resources.Register("HydrantParticle", spray);
        Resources.Register("water", Asset<AudioClip>("water"));
    }

    static GameObject Prop(string name, bool streetLight)
    {
        GameObject prop = Obj(name).Layer(Layers.Props);
        Rigidbody body = prop.AddComponent<Rigidbody>();
        body.mass = 100f;
        body.isKinematic = true;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        BoxCollider box = prop.AddComponent<BoxCollider>();
        box.size = new Vector3(0.5f, streetLight ? 4f : 1f, 0.5f);
        box.center = new Vector3(0f, box.size.y / 2f, 0f);
        GTA2Props props = prop.AddComponent<GTA2Props>();
        props.IsStreetLight = streetLight;
        props.MyMaterialType = streetLight ? GTA2Props.MaterialType.Metal : GTA2Props.MaterialType.HeavyMetal;
        if (streetLight) prop.Child("quadNaoRetardadoDaUnity").At(0f, 4f, 0f);
        return prop;
    }

    // A fence east of Market Street, running east-west: its body (the collider that shots and blasts hit) holds the
    // health; when it dies DestroyableTarget lets its posts and rails fall apart, and puts them back as they were baked
    // here when its health is renewed.
    static GameObject BreakableFence(Vector3 position)
    {
        GameObject fence = Obj("Fence", null, position, typeof(BoxCollider)).Layer(Layers.Terrain);
        fence.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        BoxCollider body = fence.GetComponent<BoxCollider>();
        body.size = new Vector3(0.2f, 2f, 6f);
        body.center = new Vector3(0f, 1f, 0f);
        fence.AddComponent<HealthHandler>().Set("hasBlood", false).Set("maxHealth", 40f).Set("currentHealth", 40f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        Transform[] pieces = new Transform[5];
        for (int i = 0; i < 3; i++) pieces[i] = FencePiece(fence, "Post" + i, new Vector3(0f, 1f, 2.8f * (i - 1)), new Vector3(0.15f, 2f, 0.15f));
        for (int i = 0; i < 2; i++) pieces[3 + i] = FencePiece(fence, "Rail" + i, new Vector3(0f, 0.5f + 1.1f * i, 0f), new Vector3(0.1f, 0.15f, 5.8f));
        DestroyableTarget target = fence.AddComponent<DestroyableTarget>();
        target.destroyedLayer = Layers.PhysicsObjects;
        target.destroyedMaterial = GTA2GameManager.GMPhysics.PhysicMaterialType.SemiBouncy;
        target.childs = pieces;
        target.Set("originalPosition", fence.transform.position).Set("originalRotation", fence.transform.rotation)
            .Set("aliveLayers", new[] { Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Terrain })
            .Set("childPosts", System.Array.ConvertAll(pieces, t => t.position)).Set("childRots", System.Array.ConvertAll(pieces, t => t.rotation))
            .Set("colliders", System.Array.ConvertAll(pieces, t => (Collider)t.GetComponent<BoxCollider>()));
        return fence;
    }

    static Transform FencePiece(GameObject fence, string name, Vector3 local, Vector3 size)
    {
        GameObject piece = fence.Child(name, typeof(BoxCollider)).Layer(Layers.Terrain);
        piece.transform.localPosition = local;
        piece.GetComponent<BoxCollider>().size = size;
        return piece.transform;
    }
}
