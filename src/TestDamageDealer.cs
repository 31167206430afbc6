/*
 * Applies the damage source to the target every half second, from Start until the coroutine stops
 * with the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestDamageDealer : MonoBehaviour {

    public DamageSource damage;
    public HealthHandler target;

    void Start() {

        StartCoroutine(Damage());
    }

    IEnumerator Damage()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            target.TakeDamage(damage);
        }
    }


}
