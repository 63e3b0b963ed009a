/*
 * Flies an enemy missile straight ahead, damages a tower it hits and then tears itself down in
 * stages; both the lifespan timeout in Start and a collision end in waitForParticles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissileLogicEnemy : MonoBehaviour
{
	public Transform myTarget;
	public float mySpeed = 10f;
	public float myDamage = 0f;
	public float myLifeSpan = 3f;
	private float myLife = 0f;
	public float myRadius = 0f;
	public LayerMask myLayerMask;
	public Transform myExplosion;
	private Vector3 targetVector;
	private float targetX;
	private float targetZ;
	public ParticleEmitter myExhaust;
	public Rigidbody myRB;
	public Transform myT;

	public IEnumerator Start()
	{
		// Exhaust emits only when opt_visualfx is off or the parsed fps exceeds fps_threshold; the
		// same test gates the explosion on impact.
		if (!GameManager.opt_visualfx || UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold) this.myExhaust.emit = true; else this.myExhaust.emit = false;
		this.myRB.velocity = this.transform.forward * this.mySpeed;
		foreach (GameObject tower in GameLogic.twm)
		{
			// Towers in GameLogic.twm that have a collider are excluded from colliding with this
			// missile.
			if (tower.collider) Physics.IgnoreCollision(tower.collider, this.collider);
		}
		yield return new WaitForSeconds(this.myLifeSpan);
		StartCoroutine(waitForParticles());
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "tower")
		{
			TowerLogic t = (TowerLogic)collision.gameObject.GetComponent("TowerLogic");
			if (t) t.ApplyDamage((int)this.myDamage);
		}
		if (this.myExplosion) if (!GameManager.opt_visualfx || UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold) UnityEngine.Object.Instantiate(this.myExplosion, collision.contacts[0].point, Quaternion.identity);
		this.StartCoroutine(this.waitForParticles());
	}

	public bool obtainNewTarget()
	{
		float minDistance = 9999f;
		Transform newTarget = null;
		// Keeps the nearest collider within myRadius on myLayerMask; one 9999 or more away is
		// never chosen, and with no hit myTarget is unchanged and false is returned.
		Collider[] newTargetsArray = Physics.OverlapSphere(myT.position, this.myRadius, this.myLayerMask.value);
		float newDistance;
		foreach (Collider item in newTargetsArray)
		{
			newDistance = Vector3.Distance(item.transform.position, this.myT.position);
			if (newDistance < minDistance)
			{
				minDistance = newDistance;
				newTarget = item.transform;
			}
		}
		bool found = false;
		if (newTarget)
		{
			myTarget = newTarget;
			found = true;
		}
		return found;
	}

	public IEnumerator waitForParticles()
	{
		GameLogic.emissileList.Remove(this);
		// Collider and rigidbody are removed and the renderer hidden first, so the missile stops
		// interacting and disappears while its trail lingers.
		UnityEngine.Object.Destroy(this.collider);
		UnityEngine.Object.Destroy(this.rigidbody);
		this.renderer.enabled = false;
		if ((this.myExhaust))
		{
			this.myExhaust.emit = false;
			while (this.myExhaust)
			{
				// Checked once per frame; destroying the emitter after its last particle dies ends
				// the loop.
				if (((1 > this.myExhaust.particleCount))) UnityEngine.Object.Destroy(this.myExhaust);
				yield return null;
			}
		}
		UnityEngine.Object.Destroy(this.gameObject);
		yield return null;
	}

	public void Main()
	{
	}
}
