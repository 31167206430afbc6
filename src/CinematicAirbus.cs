using UnityEngine;

/// <summary>
/// Flies Airbus along two legs, each lasting about 5 seconds, and then holds it at the end of the
/// second leg.
/// </summary>
public class CinematicAirbus : MonoBehaviour
{
    public AnimationCurve Curve1;
    public AnimationCurve Curve2;
    public AnimationCurve Curve3;
    public Transform Airbus;
    public Transform StartPoint;
    public Transform EndPoint;
    public Transform StartPoint2;
    public Transform EndPoint2;
    float Timer0;
    float Timer1;
    
    int Count;
    void Start()
    {
        

    }

    void Update()
    {
        // Both timers advance at 1/5 per second, so each curve is sampled from 0 to 1 over 5
        // seconds.
        Timer0 += Time.deltaTime / 5;
        Timer1 += Time.deltaTime / 5;

        if (Count == 0)
        {
            Airbus.position = Vector3.Lerp(StartPoint.position, EndPoint.position, Curve1.Evaluate(Timer0));

            Airbus.rotation = Quaternion.Lerp(StartPoint.rotation, EndPoint.rotation, Curve2.Evaluate(Timer1));

            // Both timers are reset together so the second leg starts from its own start point.
            if (Timer0 > 0.99f)
            {
                Timer0 = 0;
                Timer1 = 0;
                Count = 1;
            }
        }
        else if (Count == 1)
        {
            Airbus.position = Vector3.Lerp(StartPoint2.position, EndPoint2.position, Curve1.Evaluate(Timer0));

            // Rotation runs from EndPoint2 back to StartPoint2, the reverse of the position path.
            Airbus.rotation = Quaternion.Lerp(EndPoint2.rotation, StartPoint2.rotation, Curve2.Evaluate(Timer1));
        }

    }
}
