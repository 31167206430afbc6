using UnityEngine;
using TMPro;
using UnityEngine.Audio;

/// <summary>
/// Has no members.
/// </summary>
public class Dialogo : MonoBehaviour
{
    
}
