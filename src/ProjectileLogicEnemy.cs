/*
 * Launches an enemy projectile with one impulse at a fixed height, damaging a tower it hits and
 * destroying itself on any collision or after myLifeSpan seconds.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ProjectileLogicEnemy : MonoBehaviour
{
	public Vector3 myTarget;
	public float mySpeed = 10f;
	public float myDamage = 0f;
	public float myLifeSpan = 3f;
	private float myLife = 0f;
	public Transform myExplosion;

	public void Start()
	{
		// Height is pinned to 0.6 only once, at spawn, before the impulse.
		float lockY = 0.6f;
		Vector3 temp = this.rigidbody.position;
		temp.y = lockY;
		this.rigidbody.position = temp;
		this.rigidbody.AddForce((this.transform.forward * 2), ForceMode.Impulse);
		UnityEngine.Object.Destroy(this.gameObject, this.myLifeSpan);
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Damage goes out as a message, so a tower with no ApplyDamage receiver is skipped instead
		// of raising an error.
		if (collision.gameObject.CompareTag("tower")) collision.gameObject.SendMessage("ApplyDamage", (int)this.myDamage, SendMessageOptions.DontRequireReceiver);
		if (this.myExplosion) if (!GameManager.opt_visualfx || UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold) UnityEngine.Object.Instantiate(this.myExplosion, collision.contacts[0].point, Quaternion.identity);
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public void Main()
	{
	}
}
