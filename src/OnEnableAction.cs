/*
 * Each time the object is enabled, this rebinds its Animator, marks animation available, reapplies
 * WeaponIndex as the selected weapon, then runs action.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnEnableAction : MonoBehaviour 
{
	public int WeaponIndex;
	public UnityEvent action;
	void OnEnable()
	{
		GetComponent<Animator>().Rebind();
		GetComponent<FPSWeaponAnimationController>().SetAnimationAvailable(true);
		GetComponent<FPSWeaponAnimationController>().SetSelectedWeapon(WeaponIndex);
		if(action!=null)
		{
			action.Invoke();
		}
		
	}
}
