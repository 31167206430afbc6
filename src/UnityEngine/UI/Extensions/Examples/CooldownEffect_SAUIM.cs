/*
 * Drives a soft mask's cut-off from the cooldown button's progress, so the mask reveals as the
 * cooldown elapses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Examples
{
	[RequireComponent (typeof(SoftMaskScript))]
	public class CooldownEffect_SAUIM : MonoBehaviour 
	{
		public CooldownButton cooldown;
		private SoftMaskScript sauim;

		void Start()
		{
			if (cooldown == null)
			{
				Debug.LogError("Missing Cooldown Button assignment");
			}
			sauim = GetComponent<SoftMaskScript>();
		}

		void Update()
		{
			// Elapsed over timeout gives the progress; Lerp clamps it to 0–1.
			sauim.CutOff = Mathf.Lerp(0, 1, cooldown.CooldownTimeElapsed / cooldown.CooldownTimeout);
		}
	}
}
