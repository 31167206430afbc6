/*
 * Layer bitmasks built by ORing one bit for each layer index listed in the Layers enum.
 */
using UnityEngine;

public enum LayerMasks
{
    Ground = 1 << 8,
    City = 1 << 8 | 1 << 12,
    CityNProps = 1 << 8 | 1 << 12 | 1 << 16,
    HealthNPCs = 1 << 9 | 1 << 10 | 1 << 14 | 1 << 15 | 1 << 25,
    EnemyShot = 1 << 8 | 1 << 9 | 1 << 10 | 1 << 11 | 1 << 12 | 1 << 14 | 1 << 15 | 1 << 25,
    /// <summary>
    /// Matches EnemyShot except that bit 11, the Player layer, is left out.
    /// </summary>
    PlayerShot = 1 << 8 | 1 << 9 | 1 << 10 | 1 << 12 | 1 << 14 | 1 << 15 | 1 << 25,
    VehicleTraffic = 1 << 8 | 1 << 9,
    VehicleGroundAndWater = 1 << 4 | 1 << 8,
    TempOnly = 1 << 23,
    Mellee = 1 << 10 | 1 << 14 | 1 << 25,
    PlayGround = 1 << 8 | 1 << 9 | 1 << 12 | 1 << 15 | 1 << 16,
    Covers = 1 << 12
}
