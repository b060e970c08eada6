/*
 * Plays named clips at a world position through temporary sources, scaled by the saved Volume
 * preference. The volume is cached at Start and reread only in the main menu.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class audioController : MonoBehaviour {
	public AudioMixer master;

	public AudioClip hit, bonus, question, correct, wrong, explosion, flyup, treefall, bottle, timeout, buttonClick, smallDuck, getDrunk, drinkCoffee, picktime, picklife, groupInsaneEnd, switchClick, thunderHit, boo, applause, freelevel, newhighscore, donaldhappy, donaldsad, hillaryhappy, hillarysad;

	private float volume;

	void Start () {
		volume = PlayerPrefs.GetFloat ("Volume");
	}

	public void PlaySound(string clip, Vector3 pos) {
		// Rereads the volume in the menu so a changed setting takes effect before leaving it.
		if (SceneManager.GetActiveScene ().name == "mainmenu")
			volume = PlayerPrefs.GetFloat ("Volume");
		// A volume of zero mutes everything, and unknown names play nothing.
		if (volume == 0)
			return;
		
		switch (clip) {
		case "hit":
			AudioSource.PlayClipAtPoint (hit, pos, volume);
			break;
		case "bonus":
			AudioSource.PlayClipAtPoint (bonus, pos, volume); 
			break;
		case "question":
			AudioSource.PlayClipAtPoint (question, pos, volume); 
			break;
		case "correct":
			AudioSource.PlayClipAtPoint (correct, pos, volume); 
			break;
		case "wrong":
			AudioSource.PlayClipAtPoint (wrong, pos, volume); 
			break;
		case "explosion":
			AudioSource.PlayClipAtPoint (explosion, pos, volume); 
			break;
		case "flyup":
			AudioSource.PlayClipAtPoint (flyup, pos, volume); 
			break;
		case "treefall":
			AudioSource.PlayClipAtPoint (treefall, pos, volume); 
			break;
		case "bottle":
			AudioSource.PlayClipAtPoint (bottle, pos, volume); 
			break;
		case "timeout":
			// Timeout and groupInsaneEnd play at 1.5 times volume; thunderHit uses a random 0.5 to
			// 1.0 factor.
			AudioSource.PlayClipAtPoint (timeout, pos, volume*1.5f); 
			break;
		case "buttonClick":
			AudioSource.PlayClipAtPoint (buttonClick, pos, volume); 
			break;
		case "smallDuck":
			AudioSource.PlayClipAtPoint (smallDuck, pos, volume); 
			break;
		case "getDrunk":
			AudioSource.PlayClipAtPoint (getDrunk, pos, volume); 
			break;
		case "drinkCoffee":
			AudioSource.PlayClipAtPoint (drinkCoffee, pos, volume); 
			break;
		case "picktime":
			AudioSource.PlayClipAtPoint (picktime, pos, volume); 
			break;
		case "picklife":
			AudioSource.PlayClipAtPoint (picklife, pos, volume); 
			break;
		case "groupInsaneEnd":
			AudioSource.PlayClipAtPoint (groupInsaneEnd, pos, volume*1.5f); 
			break;
		case "switchClick":
			AudioSource.PlayClipAtPoint (switchClick, pos, volume); 
			break;
		case "thunderHit":
			AudioSource.PlayClipAtPoint (thunderHit, pos, volume * Random.Range(0.5f, 1.0f)); 
			break;
		case "boo":
			AudioSource.PlayClipAtPoint (boo, pos, volume); 
			break;
		case "applause":
			AudioSource.PlayClipAtPoint (applause, pos, volume); 
			break;
		case "freelevel":
			AudioSource.PlayClipAtPoint (freelevel, pos, volume); 
			break;
		case "newhighscore":
			AudioSource.PlayClipAtPoint (newhighscore, pos, volume); 
			break;
		case "donaldhappy":
			AudioSource.PlayClipAtPoint (donaldhappy, pos, volume); 
			break;
		case "donaldsad":
			AudioSource.PlayClipAtPoint (donaldsad, pos, volume); 
			break;
		case "hillaryhappy":
			AudioSource.PlayClipAtPoint (hillaryhappy, pos, volume); 
			break;
		case "hillarysad":
			AudioSource.PlayClipAtPoint (hillarysad, pos, volume); 
			break;
		}
	}
}
