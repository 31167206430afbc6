// The scene: the prop prefabs under Resources "Props/<name>" that PropsSpawner streams from "propsdata".
using UnityEngine;
using static Designer;

public static partial class GameScene
{
    static void BuildProps()
    {
        Resources.Register("Props/Hydrant", Prop("Hydrant", false));
        Resources.Register("Props/StreetLamp", Prop("StreetLamp", true));
    }

    static GameObject Prop(string name, bool streetLight)
    {
        GameObject prop = Obj(name).Layer(Layers.Props);
        Rigidbody body = prop.AddComponent<Rigidbody>();
        body.mass = 100f;
        body.isKinematic = true;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        prop.AddComponent<BoxCollider>().size = new Vector3(0.5f, streetLight ? 4f : 1f, 0.5f);
        GTA2Props props = prop.AddComponent<GTA2Props>();
        props.IsStreetLight = streetLight;
        if (streetLight) prop.Child("quadNaoRetardadoDaUnity");
        return prop;
    }
}
