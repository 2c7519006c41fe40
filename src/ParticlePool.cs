using BitBenderGames;
using UnityEngine;

public class ParticlePool : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
