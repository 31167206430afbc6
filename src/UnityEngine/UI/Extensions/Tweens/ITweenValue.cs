/*
 * Contract for a tweened value: duration, time-scale choice, target check, percentage update and
 * finish.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Tweens
{
	interface ITweenValue
	{
        bool ignoreTimeScale { get; }
        float duration { get; }
		
		bool ValidTarget();
		void TweenValue (float floatPercentage);
		void Finished ();
	}
}
