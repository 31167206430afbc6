/*
 * Each frame copies flight values from TGAircraft, TGAircraftFacade and the window and pilot
 * toggles into public fields. It then writes them as text to the Text on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGDebugHud : MonoBehaviour {
	
	public int IAS;
	public int vSpeed;
	public int altitude;
	public string throttle;
	public string spoiler;
	public int flap;
	public string gear;
	public string windowFlick;
	public string pilotHide;
	
	Text txt;

	// Use this for initialization
	void Start () 
	{
		
		// Needs a Text component on this same object.
		txt = GetComponent<Text>();
		
		string tutorial = "TUTORIAL\n" +
		"Throttle-Max-> 9\n"+
		"Throttle-Min-> 0\n"+
		"Reverso-> r\n"+
		"Flap Increase-> ]\n"+
		"Flap Decrease-> [\n"+
		"Gear-> g\n"+
		"Spoiler-> /\n"+
		"Window Flick test-> k\n"+ 
		"Hide Pilot-> h\n"+
		"Simulation time-> +/-\n";
		// The key list goes to the console once and is not put into the on-screen text.
		Debug.Log(tutorial);
	}
	
	// Update is called once per frame
	void Update () 
	{
		IAS = TGAircraft.aircraft.IAS;
		vSpeed = (int)TGAircraft.aircraft.verticalSpeed;
		// Altitude is the world y position cast to int, which truncates toward zero.
		altitude = (int)TGAircraft.aircraftTransform.position.y;
		spoiler = TGAircraft.aircraft.spoilersOn ? "Spoiler On" : "Spoiler Off";
		flap = (int)TGAircraft.aircraft.flapManager.flapToBe;
		gear = TGAircraft.aircraft.gearDown ? "Down" : "Up";
		// Shows the throttle fraction as a truncated percent, so 0.756 gives 75 %.
		throttle = ((int)(TGAircraftFacade.getThrottle()*100f)) + " %";
		windowFlick = TGWindowFlick.forceWindowNow ? "Enable" : "Disable";
		pilotHide = TGHidePilot.isHidden ? "Hidden" : "Visible"; 
		
		string s = "INSTRUMENTS \n" +
			"Speed: " + IAS + "Kts\n" +
			"Altitude: "+altitude+"\n"+
			"Throttle: "+throttle+"\n"+ 
			"Spoiler: "+ spoiler+"\n"+ 
			"Flap: "+ flap+"\n"+ 
			"Gear: "+ gear+"\n" + 
			"Flick Test: "+windowFlick+"\n" +
			"Hide Pilot: "+pilotHide+"\n" +
			"Time: "+Time.timeScale+" x"
		;
		txt.text = s;
	}
}
