using UnityEngine;

public class TGLight : MonoBehaviour
{
	public TGAircraftFacade.Lights lightGroup;

	public void turnLightOnOff(bool on)
	{
		// A light may be a Light, a glowing mesh, or both.
		Light light = GetComponent<Light>();
		if (light != null)
			light.enabled = on;

		Renderer lightRenderer = GetComponent<Renderer>();
		if (lightRenderer != null)
			lightRenderer.enabled = on;
	}
}
