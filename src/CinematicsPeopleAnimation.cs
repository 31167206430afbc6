using UnityEngine;

/// <summary>
/// Starts a fixed action on this character's CinematicActionsController when it spawns.
/// </summary>
public class CinematicsPeopleAnimation : MonoBehaviour {
    public CinematicActionsController.CinematicActions acao;
    // Start is called before the first frame update
    void Start() {
        var actionsController = GetComponent<CinematicActionsController>();
        actionsController.DoAction(acao);
    }
}
