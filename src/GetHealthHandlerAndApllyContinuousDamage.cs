/*
 * Applies a DamageSource to one HealthHandler every frame, scaled by frame time so that power acts
 * as damage per second. After ten seconds it clears the handler's MyFire link and deactivates
 * itself; SetTarget restarts that timer.
 */
using UnityEngine;

public class GetHealthHandlerAndApllyContinuousDamage : MonoBehaviour
{
    HealthHandler MytargetHealth;

    public DamageSource damage;


    // Update is called once per frame
    void Update()
    {
        if (MytargetHealth != null)
        {
            if (MytargetHealth.currentHealth > 0)
            {
                DamageSource tempDamage= damage;
                tempDamage.power *= Time.deltaTime; //To calcule damage over time
                MytargetHealth.TakeDamage(tempDamage);
            }
            MyDespawnTimer += Time.deltaTime;

            if (MyDespawnTimer > 10)
            {
                MytargetHealth.MyFire = null;
                gameObject.SetActive(false);
            }

        }
    }

    public void SetTarget(HealthHandler TargetHealth)
    {
        MyDespawnTimer = 0;
        MytargetHealth = TargetHealth;
    }
    float MyDespawnTimer;
}
