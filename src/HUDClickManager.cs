/*
 * Copies a UI pointer state into a static flag and TGAircraftFacade.clickAbleToOrbit: clicked sets
 * both true, parouClick sets both false.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDClickManager : MonoBehaviour {
	
	public RectTransform hudVerde;
	
	public static bool clickOutsideUI = false;
	
	public void clicked()
	{
		clickOutsideUI = true;
		TGAircraftFacade.clickAbleToOrbit = clickOutsideUI;
	}
	public void parouClick()
	{
		clickOutsideUI = false;
		TGAircraftFacade.clickAbleToOrbit = clickOutsideUI;
	}
	
	
}
