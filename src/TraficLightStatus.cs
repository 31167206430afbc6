/*
 * Traffic light colours, implicitly numbered red zero, green one, yellow two.
 */
using UnityEngine;

public enum TraficLightStatus
{
	red,
	green,
	yellow
}
