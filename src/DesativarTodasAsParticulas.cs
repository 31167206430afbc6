using UnityEngine;

/// <summary>
/// Has no behaviour yet.
/// </summary>
public class DesativarTodasAsParticulas : MonoBehaviour {
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        
    }
}
