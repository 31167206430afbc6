/*
 * Blinks a light by switching its scale between one and zero. In Blinking mode, turnOn and turnOff
 * schedule each other, on for 0.1 s and off for 1.2 s. The GameObject's name picks a start delay
 * so that lights sharing these names flash in a fixed order. AlwaysOn and AlwaysOff hold a fixed
 * scale, and each toggle hands off to the other when it disagrees with the mode, so changing
 * blinkingType and calling StartLight takes effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightBlinkingHelicopter : MonoBehaviour
{
    private float timeOn = 0.1f;
    private float timeOff = 1.2f;
    public enum LightBlinkingType { Blinking, AlwaysOn, AlwaysOff };
    public LightBlinkingType blinkingType = LightBlinkingType.Blinking;
    private Transform MyTransform;
    private float startDelay;
    private static Dictionary<string, int> fg;

    private void Start()
    {        
        // Reset here, so values set before Start are overwritten.
        timeOn = 0.1f;
        timeOff = 1.2f;
        MyTransform = GetComponent<Transform>();
        // Any name not listed, including the two colored lights, keeps startDelay at its default
        // of 0 and starts immediately.
        switch (gameObject.name)
        {
            case "BEACON_TOP": startDelay = 0; break;
            case "BEACON_BOTTOM": startDelay = 0.15f; break;
            case "BEACON_RUDDER": startDelay = 0.5f; break;
            case "BEACON_BACK": startDelay = 0.65f; break;
            case "BEACON_LANDING_LEFT": startDelay = 0.9f; break;
            case "BEACON_LANDING_RIGHT": startDelay = 0.8f; break;
            case "RED_LIGHT": break;
            case "GREEN_LIGHT": break;
        }
        StartLight();
    }

    public void StartLight() {
        switch (blinkingType)
        {
            case LightBlinkingType.Blinking:
                // Cancelling first keeps repeated StartLight calls from queuing a second turnOn.
                CancelInvoke("turnOn");
                Invoke("turnOn", startDelay);
                break;
            case LightBlinkingType.AlwaysOn:
                turnOn();
                break;
            case LightBlinkingType.AlwaysOff:
                turnOff();
                break;
        }
    }

    private void turnOn()
    {
        MyTransform.localScale = Vector3.one;
        switch (blinkingType)
        {
            case LightBlinkingType.Blinking:
                // Each step cancels the other pending call before scheduling, so only one timer
                // chain stays alive.
                CancelInvoke("turnOff");
                Invoke("turnOff", timeOn);
                break;
            case LightBlinkingType.AlwaysOn:
                break;
            case LightBlinkingType.AlwaysOff:
                turnOff();
                break;
        }
    }

    private void turnOff()
    {
        MyTransform.localScale = Vector3.zero;
        switch (blinkingType)
        {
            case LightBlinkingType.Blinking:
                CancelInvoke("turnOn");
                Invoke("turnOn", timeOff);
                break;
            case LightBlinkingType.AlwaysOn:
                turnOn();
                break;
            case LightBlinkingType.AlwaysOff:
                break;
        }        
    }
}
