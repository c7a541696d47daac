using UnityEngine;
using System.Collections;

// Darkens the screen over two seconds before a scene changes.
public class Fader : MonoBehaviour {

	public Texture2D fadeTexture;
	float alpha = 0;

	IEnumerator fadeOut(){
		while (alpha < 1) {
			alpha = Mathf.Min(alpha + Time.deltaTime / 2, 1);
			yield return null;
		}
	}

	void OnGUI(){
		if (alpha > 0) {
			GUI.color = new Color(0, 0, 0, alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
			GUI.color = Color.white;
		}
	}
}
