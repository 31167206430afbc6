/*
 * Keeps a table of named axes, indexed by the InputAxis enum, that other code reads through static
 * methods. Each frame, unlocked axes refresh from Input.GetAxis, and locked ones keep values
 * written by SetAxis. On non-mobile platforms, the two mouse axes are always overwritten with the
 * pointer position.
 */
using System;
using UnityEngine;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// The order must match InputAxis, because entries are found by casting the enum to an index.
    /// </summary>
    [SerializeField] private Axis[] Axes;

    private static InputController instance;
    private static bool lockall = false;

    public static bool LockAllAxis
    {
        get { return lockall; }
        set { lockall = value; }
    }

    private void Awake()
    {
        instance = this;

        Axes[(int)InputAxis.Mouse_X].locked = true;
        Axes[(int)InputAxis.Mouse_Y].locked = true;
    }

    void Update()
    {
        for (int i = 0; i < Axes.Length; i++)
        {
            if (!Axes[i].locked)
            {
                Axes[i].value = Input.GetAxis(Axes[i].name);
            }
        }

        Vector3 mouse = Input.mousePosition;

        if(!TGTools.isMobilePlatform())
        {
            Axes[(int)InputAxis.Mouse_X].value = mouse.x;
            Axes[(int)InputAxis.Mouse_Y].value = mouse.y;
        }
    }

    public static bool GetAxisState(InputAxis axis)
    {
        return instance.Axes[(int)axis].locked;
    }

    /// <summary>
    /// With lockAxis false, the next Update overwrites the value. SetAxis(Camera, 1, true) makes
    /// GetAxis return 1 until ReleaseAxis.
    /// </summary>
    public static void SetAxis(InputAxis axis, float value, bool lockAxis = false)
    {
        instance.setAxis(axis, value, lockAxis);
    }

    private void setAxis(InputAxis axis, float value, bool lockAxis)
    {
        Axes[(int)axis].value = value;
        Axes[(int)axis].locked = lockAxis;
    }

    public static void ReleaseAxis(InputAxis axis)
    {
        instance.releaseAxis(axis);
    }

    private void releaseAxis(InputAxis axis)
    {
        Axes[(int)axis].locked = false;
    }

    public static float GetAxis(InputAxis axis)
    {
        return instance.getAxis(axis);
    }

    private float getAxis(InputAxis axis)
    {
        // Stored values keep updating meanwhile, so reads resume with current input once this is
        // off.
        if(LockAllAxis)
        {
            return 0;
        }

        return Axes[(int)axis].value;
    }

    [Serializable]
    private class Axis
    {
        public string name;
        public float value;
        public bool locked;
    }
}
