/*
 * Switches this object's Canvas, if there is one, to screen-space-camera rendering at start.
 */
using UnityEngine;

public class ChangeToScreenSpace : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Canvas _canvas = GetComponent<Canvas>();
		
		if(_canvas != null)
		{
			_canvas.renderMode = RenderMode.ScreenSpaceCamera;
		}
	}
	

}
