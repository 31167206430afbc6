/*
 * Moves and turns its own object from the keyboard and mouse every frame. Held keys set flags that
 * drive fixed-step moves, and mouse motion turns the object in yaw and pitch while roll is kept at
 * zero.
 */
using UnityEngine;

public class MinimapPlayerFake : MonoBehaviour
{
    /// <summary>
    /// Each flag stays true from its key's down event until its up event, so the object keeps
    /// moving while the key is held.
    /// </summary>
    bool iniciouMovimentoFrente;
    bool iniciouMovimentoBack;

    bool iniciouMovimentoLeft;
    bool iniciouMovimentoRight;
    bool iniciouMovimentoUp;
    // Update is called once per frame
    void Update()
    {
        #region Movimento com WASD e espaço
        if (Input.GetKeyDown(KeyCode.W))
        {
            iniciouMovimentoFrente = true;
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            iniciouMovimentoBack = true;
        }

        if (Input.GetKeyUp(KeyCode.W))
        {
            iniciouMovimentoFrente = false;
        }
        if (Input.GetKeyUp(KeyCode.S))
        {
            iniciouMovimentoBack = false;
        }

        if(Input.GetKeyDown(KeyCode.A))
        {
            iniciouMovimentoLeft = true;
        }
        if(Input.GetKeyDown(KeyCode.D))
        {
            iniciouMovimentoRight = true;
        }

        if(Input.GetKeyUp(KeyCode.A))
        {
            iniciouMovimentoLeft = false;
        }
        if(Input.GetKeyUp(KeyCode.D))
        {
            iniciouMovimentoRight = false;
        }
        if(Input.GetKeyDown(KeyCode.Space))
        {
            iniciouMovimentoUp = true;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            iniciouMovimentoUp = false;
        }

        // The step is per frame and not scaled by time. At 60 frames per second, holding W moves
        // 30 units a second along the object's own forward axis, and holding W and S together
        // cancels out.
        float speed = 0.5f;

        transform.Translate(Vector3.forward * speed * (iniciouMovimentoFrente ? 1 : 0));
        transform.Translate(Vector3.forward * speed * (iniciouMovimentoBack? -1: 0));

        transform.Translate(Vector3.right * speed * (iniciouMovimentoRight ? 1 : 0));
        transform.Translate(Vector3.right * speed * (iniciouMovimentoLeft ? -1 : 0));

        // Rising uses a fifth of the step, which is 0.1 units a frame.
        transform.Translate(Vector3.up * speed * (iniciouMovimentoUp ? 0.2f : 0));

        transform.Rotate( 0,Input.GetAxis("Mouse X") * 1f, 0);
        transform.Rotate(-Input.GetAxis("Mouse Y") * 1f, 0, 0);

        // Zeroing z removes the roll that combined local yaw and pitch turns would otherwise build
        // up.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        #endregion

    }
}
