/*
 * Stages the player and main camera around a store display target. SetOffset puts the player
 * beside the target and turns it to face the target, keeping only yaw. It then turns the camera 45
 * degrees about the target, offsets it and aims it. After that, Update keeps the camera orbiting.
 */
using UnityEngine;

public class MenuStoreCameraMode : MonoBehaviour
{
    private static MenuStoreCameraMode instance;

    private Transform Target;
    private Transform MyTransform;
    // Use this for initialization

    public static void SetOffset(Vector3 vetor, Transform NewTG, bool GunStore = false, bool Boat = false)
    {
        if (instance.MyTransform == null) instance.MyTransform = GTA2GameManager.instance.MainCameraTransform;

        instance.Target = NewTG;
        // way scales the player's placement: vetor.z 14 gives 2, so Translate moves the player 5
        // left and 4 forward in its own frame. Gun stores always use 1.
        float way = (GunStore) ? 1 : vetor.z / 7;

        GTA2GameManager.instance.PlayerCharacter.transform.position = instance.Target.position;
        GTA2GameManager.instance.PlayerCharacter.transform.rotation = instance.Target.rotation;
        if (!Boat) GTA2GameManager.instance.PlayerCharacter.transform.Translate(-2.5f * way, 0, 2 * way);
        else GTA2GameManager.instance.PlayerCharacter.transform.Translate(5, 2.3f, 2);
        GTA2GameManager.instance.PlayerCharacter.transform.LookAt(instance.Target);
        GTA2GameManager.instance.PlayerCharacter.transform.eulerAngles = new Vector3(0, GTA2GameManager.instance.PlayerCharacter.transform.eulerAngles.y, 0);

        instance.MyTransform.position = instance.Target.position;
        instance.MyTransform.rotation = instance.Target.rotation;
        instance.MyTransform.RotateAround(instance.Target.position, Vector3.up, 45);

        instance.MyTransform.Translate(vetor);
        instance.MyTransform.LookAt(instance.Target);
    }

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Target != null)
        {
            // Unscaled time keeps the 15-degrees-per-second orbit going at time scale 0.
            MyTransform.RotateAround(Target.position, Vector3.up, -15 * Time.unscaledDeltaTime);
        }
    }
}
