/*
 * Holds one shared, pre-built WaitForSeconds object per delay, from 0.005 to 45 seconds, for
 * coroutines to yield. The fields are static, so each exists once and can be used without any
 * instance of this component.
 */
using UnityEngine;

public class FixedWaitForSeconds : MonoBehaviour
{
    /// <summary>
    /// Each field name is its delay with the decimal point dropped, e.g. wait015 is 0.15 s and
    /// wait75 is 7.5 s; reusing these objects avoids allocating a new WaitForSeconds on every
    /// yield.
    /// </summary>
    public static WaitForSeconds wait0005 = new WaitForSeconds(0.005f);
    public static WaitForSeconds wait005 = new WaitForSeconds(0.05f);
    public static WaitForSeconds wait01 = new WaitForSeconds(0.1f);
    public static WaitForSeconds wait015 = new WaitForSeconds(0.15f);
    public static WaitForSeconds wait02 = new WaitForSeconds(0.2f);
    public static WaitForSeconds wait025 = new WaitForSeconds(0.25f);
    public static WaitForSeconds wait05 = new WaitForSeconds(0.5f);
    public static WaitForSeconds wait06 = new WaitForSeconds(0.6f);
    public static WaitForSeconds wait1 = new WaitForSeconds(1f);
    public static WaitForSeconds wait15 = new WaitForSeconds(1.5f);
    public static WaitForSeconds wait16 = new WaitForSeconds(1.6f);
    public static WaitForSeconds wait2 = new WaitForSeconds(2f);
    public static WaitForSeconds wait21 = new WaitForSeconds(2.1f);
    public static WaitForSeconds wait3 = new WaitForSeconds(3f);
    public static WaitForSeconds wait35 = new WaitForSeconds(3.5f);
    public static WaitForSeconds wait4 = new WaitForSeconds(4f);
    public static WaitForSeconds wait5 = new WaitForSeconds(5f);
    public static WaitForSeconds wait75 = new WaitForSeconds(7.5f);
    public static WaitForSeconds wait10 = new WaitForSeconds(10f);
    public static WaitForSeconds wait30 = new WaitForSeconds(30f);
    public static WaitForSeconds wait45 = new WaitForSeconds(45f);
}
