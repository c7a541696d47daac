/*
 * Builds the list of owned weapons by matching the names held by the MyWeapons component on the
 * "AllMyItems" object against allWeapons. It then restores the last selected index from
 * PlayerPrefs and shows that weapon. In each frame, number keys or the mouse wheel start a timed
 * switch coroutine. The canSwitch flag blocks any new switch until that coroutine ends, and each
 * switch saves the new index back to PlayerPrefs. Weapons learn of changes through the
 * selectWeapon and deselectWeapon messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("FPS system/Weapon System/WeaponManager")]
public class WeaponManager : MonoBehaviour {
    public List<WeaponScript> allWeapons;
    //weapon switch time
    public float SwitchTime = 0.5f;
    [HideInInspector]
    public WeaponScript SelectedWeapon;
    public int index = 0;

    public AudioClip takeInAudio;

    GameObject defaultPrimaryWeap ;
    GameObject defaultSecondaryWeap ;

    bool canSwitch = false;
    public MyWeapons myweaponsscript;
    public string[] MeineWaffen;
    public List<WeaponScript> allMyWeapons;

    //keys to switch weapons (try KeyCode.None)
    public KeyCode[] Keys;
  
  // Use this for initialization
	public virtual void Start () {
        myweaponsscript = GameObject.Find("AllMyItems").GetComponent("MyWeapons") as MyWeapons;
        MeineWaffen = myweaponsscript.AllMyWeapons;
        //weapons I own:
        for (int i = 0; i < MeineWaffen.Length; i++)
        {
            for (int j = 0; j < allWeapons.Count; j++)
            {
                // Owned weapons follow the order of MeineWaffen, so Keys[i] selects the i-th owned
                // weapon. A name that matches two entries in allWeapons adds both.
                if (MeineWaffen[i] == allWeapons[j].name)
                {
                    allMyWeapons.Add(allWeapons[j]);
                }
            }
        }
        
        // The value is 0 when nothing is saved yet. A saved value outside allMyWeapons throws
        // here.
        index = PlayerPrefs.GetInt("CurrentWeaponIndex");
        TakeFirstWeapon(allMyWeapons[index].gameObject);
	}

    
    /// <summary>
    /// Awake runs before Start and hides every child, so only the weapon that Start activates
    /// becomes visible.
    /// </summary>
    public virtual void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);
        for(int i = 0 ; i < allMyWeapons.Count; i++)
        {   
            allMyWeapons[i].gameObject.SetActive(false);
        }
        index = PlayerPrefs.GetInt("CurrentWeaponIndex");
    }
	
	public virtual void Update () {


        //don't switch weapon when pausing the game
        if (Time.timeScale < 0.01f) return;
        // Keys needs at least as many entries as allMyWeapons, or this loop reads past its end.
        SelectedWeapon = allMyWeapons[index];
        //change weapons when pressing the associated key
        for (int i = 0; i < allMyWeapons.Count; i++)
            if (canSwitch && Input.GetKeyDown(Keys[i]) && allMyWeapons[i] != SelectedWeapon)
            {
                // The index changes at once while the coroutine is still waiting. Clearing
                // canSwitch inside the coroutine stops a second switch from overlapping this one.
                StartCoroutine(SwitchWeapons(allMyWeapons[index].gameObject, allMyWeapons[i].gameObject));
                index = i;
                PlayerPrefs.SetInt("CurrentWeaponIndex", i);
                
                    
            }
        // With fewer than two weapons the wheel does nothing.
        if(allMyWeapons.Count < 2)
            return;    
        if (Input.GetAxis("Mouse ScrollWheel") > 0 && canSwitch)
        {
            if (index < allMyWeapons.Count - 1)
                {
                        StartCoroutine(SwitchWeapons(allMyWeapons[index].gameObject, allMyWeapons[index + 1].gameObject));
                        index += 1;
                        PlayerPrefs.SetInt("CurrentWeaponIndex", index);
                        
                }
            else
                {
                    // Scrolling up from the last weapon wraps around: with 3 weapons, index 2
                    // becomes 0.
                    StartCoroutine(SwitchWeapons(allMyWeapons[allMyWeapons.Count - 1].gameObject, allMyWeapons[0].gameObject));
                    index = 0;
                    PlayerPrefs.SetInt("CurrentWeaponIndex", index);  
                    }
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0 && canSwitch)
        {
            if (index > 0 )
                {
                     StartCoroutine(SwitchWeapons(allMyWeapons[index].gameObject, allMyWeapons[index - 1].gameObject));
                     index -= 1;
                    PlayerPrefs.SetInt("CurrentWeaponIndex", index);
                    }
            else
                {
                    // Scrolling down from the first weapon wraps around: with 3 weapons, index 0
                    // becomes 2.
                    StartCoroutine(SwitchWeapons(allMyWeapons[0].gameObject, allMyWeapons[allMyWeapons.Count - 1].gameObject));
                    index = allMyWeapons.Count - 1;
                     PlayerPrefs.SetInt("CurrentWeaponIndex", index);
                }
        }
        
	}

    //take the first weapon
    public virtual void TakeFirstWeapon(GameObject nextWeapon)
    {
        GetComponent<AudioSource>().clip = takeInAudio;
        GetComponent<AudioSource>().Play();
    	nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");
        // canSwitch starts false, so no switch can begin until the first weapon is taken.
        canSwitch = true;
    }

    //actual weapon switch function
    public virtual IEnumerator SwitchWeapons(GameObject currentWeapon, GameObject nextWeapon)
    {
      canSwitch = false;
        // The old weapon gets SwitchTime seconds to handle deselectWeapon before it is hidden.
        if (currentWeapon.activeSelf == true)
        {  currentWeapon.SendMessage("deselectWeapon");
            
          }
        yield return new WaitForSeconds(SwitchTime);
        GetComponent<AudioSource>().clip = takeInAudio;
        GetComponent<AudioSource>().Play();
        currentWeapon.SetActive(false);
        nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");
        canSwitch = true;
    }

   
}
