/*
 * A spinning money pickup that draws a random amount when it is enabled, adds that amount to the
 * player's money on contact, and then deactivates.
 */
using UnityEngine;

public class MoneyScript : MonoBehaviour
{

    float moneyRandomizer;
    public Transform myTransform;
    const float Speed = 30;
    float time;

    private void OnEnable()
    {
        // Integer Random.Range excludes the upper bound, so the amount is 10 to 50.
        moneyRandomizer = Random.Range(10, 51);
        moneyRandomizer.RoundOff();
    }

    private void Update()
    {
        time = Time.deltaTime * Speed;
        // Turns 30 degrees per second about each world axis.
        myTransform.Rotate(time, time, time, Space.World);
    }

    private void OnTriggerEnter(Collider Other)
    {
        //pick it up if we are the player
        if (Other.CompareTag("Player"))
        {
            GTA2GameManager.instance.canvasController.UpdatePlayerMoney(moneyRandomizer, false);            
            gameObject.SetActive(false);
        }
    }
}
