/*
 * Keeps a list of the vehicle transforms currently inside this object's trigger, adding each one
 * when it enters and removing it when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class GTA2NearestCar : MonoBehaviour {
    public List<Transform> NearestCars = new List<Transform>();

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Vehicle")) {
            NearestCars.Add(other.transform);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Vehicle")) {
            NearestCars.Remove(other.transform);
        }
    }
}
