using UnityEngine;

// The weapons the player owns, by name, as WeaponManager reads them.
public class MyWeapons : MonoBehaviour {

	public string[] AllMyWeapons;
}
