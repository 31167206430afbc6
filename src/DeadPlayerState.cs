using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Controla el estado del jugador cuando esta muerto, se recoloca y vuelve a la posición de respawn.
/// </summary>
public class DeadPlayerState : MonoBehaviour
{
	private float elapsedDead = 0;
	public float RespawnDelay = 3;
	public bool AllowRespawn = true;

    /// <summary>
    /// The timer restarts whenever this state is re-enabled, so each death waits the full
    /// RespawnDelay.
    /// </summary>
    private void OnEnable()
    {
        elapsedDead = 0;
    }

    private void Update()
    {
        if (AllowRespawn)
        {
            elapsedDead += Time.deltaTime;

            // Respawn is called every frame past the delay until something disables this
            // component.
            if (elapsedDead >= RespawnDelay)
            {
                GetComponent<ThirdPersonUserControl>().Respawn();
            }
        }
    }
}
