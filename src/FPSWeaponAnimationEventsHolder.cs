/*
 * Relays weapon events to two kinds of listeners: UnityEvents wired in the Inspector, and C#
 * delegates subscribed from code, such as the weapons controller's shot, sheathed and drawn
 * handlers. Each relay method invokes the UnityEvent first, then the delegate. Audio clip requests
 * go only to a UnityEvent that carries the clip index.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FPSWeaponAnimationEventsHolder : MonoBehaviour
{
    public UnityEvent onShot;
    public UnityEvent onWeaponSheathed;
    public UnityEvent onWeaponDrawn;
    public UnityEvent onReload;
    public UnityEvent<int> onAudioClipRequested;

    /// <summary>
    /// These delegates stay null until something subscribes, which is why each call is guarded by a
    /// null check.
    /// </summary>
    public delegate void WeaponEvent();
    public WeaponEvent OnShotEvent;
    public WeaponEvent OnWeaponSheathedEvent;
    public WeaponEvent OnWeaponDrawnEvent;
    public WeaponEvent OnReloadEvent;

    public void OnShot()
    {
        if(onShot != null)
        {
            onShot.Invoke();
        }
        if(OnShotEvent != null)
        {
            OnShotEvent();
        }
    }

    public void OnWeaponSheathed()
    {
        if (onWeaponSheathed != null)
        {
            onWeaponSheathed.Invoke();
        }
        if (OnWeaponSheathedEvent != null)
        {
            OnWeaponSheathedEvent();
        }
    }

    public void OnWeaponDrawn()
    {
        if (onWeaponDrawn != null)
        {
            onWeaponDrawn.Invoke();
        }
        if (OnWeaponDrawnEvent != null)
        {
            OnWeaponDrawnEvent();
        }
    }

    public void OnReload()
    {
        if (onReload != null)
        {
            onReload.Invoke();
        }
        if (OnReloadEvent != null)
        {
            OnReloadEvent();
        }
    }

    public void RequestAudioClip(int clip)
    {
        if (onAudioClipRequested != null)
        {
            onAudioClipRequested.Invoke(clip);
        }
    }
}
