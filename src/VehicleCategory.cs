/*
 * Vehicle kinds, implicitly numbered from Car at zero to BigCar at four.
 */
using UnityEngine;

public enum VehicleCategory
{
    Car,
    Airplane,
    Helicopter,
    Boat,
    BigCar
}
