// The scene: the prop prefabs under Resources "Props/<name>" that PropsSpawner streams from "propsdata", and what a
// hit hydrant loads (Resources "HydrantParticle" and "water").
using UnityEngine;
using static Designer;

public static partial class GameScene
{
    /// <summary>
    /// Only the hydrant gets a Hydrant component; both props are registered under "Props/" by name.
    /// </summary>
    static void BuildProps()
    {
        GameObject hydrant = Prop("Hydrant", false);
        hydrant.AddComponent<Hydrant>();
        Resources.Register("Props/Hydrant", hydrant);
        Resources.Register("Props/StreetLamp", Prop("StreetLamp", true));
        // The spray and the "water" clip are registered under the names a hit hydrant loads.
        GameObject spray = Obj("HydrantParticle", null, null, typeof(ParticleSystem));
        Resources.Register("HydrantParticle", spray);
        Resources.Register("water", Asset<AudioClip>("water"));
    }

    static GameObject Prop(string name, bool streetLight)
    {
        GameObject prop = Obj(name).Layer(Layers.Props);
        Rigidbody body = prop.AddComponent<Rigidbody>();
        body.mass = 100f;
        // Kinematic with rotation frozen, so the prop stays put until something changes the body.
        body.isKinematic = true;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        BoxCollider box = prop.AddComponent<BoxCollider>();
        // Lamps are 4 m tall and hydrants 1 m; the center at half the height (4 → 2, 1 → 0.5)
        // keeps the box's bottom on the prop's origin.
        box.size = new Vector3(0.5f, streetLight ? 4f : 1f, 0.5f);
        box.center = new Vector3(0f, box.size.y / 2f, 0f);
        GTA2Props props = prop.AddComponent<GTA2Props>();
        props.IsStreetLight = streetLight;
        props.MyMaterialType = streetLight ? GTA2Props.MaterialType.Metal : GTA2Props.MaterialType.HeavyMetal;
        // Only lamps get this child, placed at the box's top (4 m).
        if (streetLight) prop.Child("quadNaoRetardadoDaUnity").At(0f, 4f, 0f);
        return prop;
    }
}
