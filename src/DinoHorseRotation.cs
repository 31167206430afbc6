/*
 * Each frame the vehicle's speed is above 1 or below -1, BackParts[1] spins about its local Y axis
 * and BackParts[0] about its local X axis, both by speed × speedMult. BackParts needs at least two
 * entries.
 */
using UnityEngine;
using EVP;

public class DinoHorseRotation : MonoBehaviour {

    public Transform[] FrontParts;
    public Transform[] BackParts;
    public VehicleController vehicle;
    public float speedMult = 0.5f;
    float speed;


    void Update() {
        if(vehicle.speed > 1 || vehicle.speed < -1)
        {
                speed = vehicle.speed * speedMult;
            BackParts[1].Rotate(0, speed, 0,Space.Self);
            BackParts[0].Rotate(speed, 0, 0,Space.Self);
        }
       


        


    }
}
