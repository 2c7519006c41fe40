/*
 * Holds the player structure's health. ApplyDamage lowers HP, refreshes the fill bar and the
 * percent text, and calls OnDeath the first time HP reaches zero or below. OnDeath breaks the
 * model into physics pieces and sets GameManager.FinishGame. Half a second later, it switches to
 * the uncompleted-level screen and sends a proc with the level and the current wave index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BE;

public class PlayerBuild : MonoBehaviour {

	public float HP = 0;
	public float MaximumHP = 100;
	public Image HPProgress;
	public GameObject ExplosionFX;

	// Use this for initialization
	void Start ()
	{
		HP = MaximumHP;
		UpdateProgress();
	}

	public void ApplyDamage(Damage dmg)
	{
		// Hits after death are ignored, so OnDeath runs only once.
		if (HP <= 0)
			return;
		HP -= dmg.getDamage();
		UpdateProgress();
		if (HP <= 0)
			OnDeath();
	}

	public void UpdateProgress()
	{
		HPProgress.fillAmount = HP/MaximumHP;
		// Convert.ToInt32 rounds, so HP 37.5 of 100 shows "%38". The killing hit can push HP below
		// zero, which shows as a negative percent.
		GameUI.getInstance().HPProgressText.text = "%" + System.Convert.ToInt32(getProgress()*100);
	}

	public float getProgress()
	{
		return HP/MaximumHP;
	}

	public void OnDeath()
	{
		NewSplitMesh();
		GameManager.getInstance().FinishGame = true;
		WTimer.AddAction(() =>
		{
			GameUI.getInstance().ScreenMode = GameUI.EScreenMode.UnCompleteScreen;
			var jalneBexProc = new JALNEBEXProc(GameManager.getInstance(), true);
			jalneBexProc.SendProc(EProcType.UnsuccessfulLevel, GameManager.getInstance().Level.ToString(),EnemySpawner.getInstance().getWaweIndex().ToString());
		}, 0.5f);
	}

	/// <summary>
	/// Detaches every child mesh under a new "ExplosionGO" root that has this object's pose. It
	/// gives each piece a Rigidbody and a collider if it lacks them, then turns the piece black,
	/// fades it and throws it outward.
	/// </summary>
	public void NewSplitMesh()
	{
		MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
		GameObject go = new GameObject("ExplosionGO");
		go.transform.position = this.transform.position;
		go.transform.rotation = this.transform.rotation;

		foreach (MeshRenderer meshRenderer in meshRenderers)
		{
			// The pieces must be moved out before this object is destroyed below, or they would be
			// destroyed with it.
			meshRenderer.transform.SetParent(go.transform);
			if(meshRenderer.GetComponent<Rigidbody>() == null)
			{
				meshRenderer.gameObject.AddComponent<Rigidbody>().mass = 1;
			}
			
			if(meshRenderer.GetComponent<Collider>() == null)
			{
				meshRenderer.gameObject.AddComponent<BoxCollider>();
			}

			meshRenderer.transform.tag = "Untagged";
			Destroy(meshRenderer.gameObject, 6);
			meshRenderer.gameObject.layer = LayerMask.NameToLayer("Death");
			meshRenderer.material.shader = Shader.Find("Mobile/Particles/Multiply");
			meshRenderer.material.color = Color.black;

			BETween.alphaStandart(meshRenderer.gameObject,4,2,0);
		}


		// Forces are applied in a separate pass, after every piece has been given a body.
		foreach (MeshRenderer meshRenderer in meshRenderers)
		{
			Rigidbody rb = meshRenderer.GetComponent<Rigidbody>();
			if (rb != null)
			{
				// Integer overloads give a force of 250 to 399 and a radius of 30 to 39, with an
				// upward modifier of 3.
				rb.AddExplosionForce(UnityEngine.Random.Range(250, 400), meshRenderer.transform.position, UnityEngine.Random.Range(30, 40), 3.0F);
			}
		}

		if (ExplosionFX)
		{
			WPool.Spawn(ExplosionFX, go.transform.position, Quaternion.identity);
		}

		go.layer = LayerMask.NameToLayer("Death");
		Destroy(go, 5);
		Destroy(this.gameObject);
	}
}
