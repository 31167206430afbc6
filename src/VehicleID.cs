using UnityEngine;

public class VehicleID : MonoBehaviour
{
    public enum VehicleType
    {
        Normal,
        Taxi
    }

    // Missions match a vehicle by this number; 0 means none.
    public int ID;
    public VehicleType Type;
}
