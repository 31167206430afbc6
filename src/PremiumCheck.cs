/*
 * Hides its own GameObject each time it is enabled in a PoNerLobby build.
 */
using UnityEngine;

public class PremiumCheck : MonoBehaviour
{
    private void OnEnable()
    {
        if (TGBuildConfig.BUILD_TYPE == TGBuildType.PoNerLobby)
        {
            gameObject.SetActive(false);
        }
    }
}
