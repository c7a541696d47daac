using UnityEngine;

// A weapon; WeaponManager draws and holsters it with the selectWeapon and deselectWeapon messages.
public class WeaponScript : MonoBehaviour {

	public bool selected = false;

	void selectWeapon(){
		selected = true;
	}

	void deselectWeapon(){
		selected = false;
	}
}
