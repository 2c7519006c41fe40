/*
 * Counts a number shown in this object's UI Text from a start value toward a target over Time
 * seconds, writing it into the Text template in place of "%value". Play resets the progress, and
 * Update advances it each frame.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class AnimText : MonoBehaviour {
	
	float _time = 1;
	float _start;
	float _target;
	
	bool _lerping;
	
	public string Text;
	public float Time = 1;
	public int StartVal;
	public float Target;
	
	public bool PlayOnStart = false;
	
	
	Text _text;
	
	// Use this for initialization
	void Start () {
	
		_text = GetComponent<Text>();
		
		if(PlayOnStart)
			Play(StartVal,Target);
	}
	
	public void Play(float Start,float Target)
	{
		_lerping = true;
		_start = Start;
		_target = Target;
		
		this.Target = Target;
		_time = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(_lerping)
		{
			// Progress is normalised. With Time 2, each second adds 0.5, so the target is reached
			// after 2 seconds, and Lerp clamps any overshoot past 1.
			_time += UnityEngine.Time.deltaTime / Time;
			
			int value = Convert.ToInt32(Mathf.Lerp(_start,Target,_time));
			// The lerped value is rounded to an int, and the animation stops once it equals the
			// target.
			if(value == _target)
				_lerping = false;
			
			_text.text = Text.Replace("%value",value.ToString());
		}
	}
	
	[Sirenix.OdinInspector.Button]
	public void ReAnim()
	{
		Play(StartVal,Target);
	}
}
