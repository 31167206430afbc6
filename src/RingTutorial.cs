/*
 * Tells the jetski tutorial about a ring each time a Player-tagged collider enters this trigger.
 */
using UnityEngine;


public class RingTutorial : MonoBehaviour
{
    public JetskiTutorial jetskiTuto;

   void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        jetskiTuto.UpdateRing();
    }
}
