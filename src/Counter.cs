/*
 * Grows this object along x and y each physics step until its x scale passes 3, then releases its
 * children, stops the trail emitter and destroys itself.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Counter : MonoBehaviour
{
	public ParticleEmitter myTrail;
	private Transform board;

	/// <summary>
	/// Places the effect at z = 1 facing the "lookat" object, which must exist or Start throws, then
	/// sets its local Euler angles to (90, 0, 0).
	/// </summary>
	public void Start()
	{
		this.board = GameObject.Find("lookat").transform;
		var position = this.transform.position;
		position.z = 1f;
		this.transform.position = position;
		this.transform.LookAt(this.board, Vector3.up);
		var rotation = this.transform.localEulerAngles;
		rotation.x = 90;
		this.transform.localEulerAngles = rotation;
		rotation = this.transform.localEulerAngles;
		rotation.y = 0;
		this.transform.localEulerAngles = rotation;
		rotation = this.transform.localEulerAngles;
		rotation.z = 0;
		this.transform.localEulerAngles = rotation;
		this.myTrail.emit = true;
	}

	public void FixedUpdate()
	{
		var scale = this.transform.localScale;
		// Adds 2 units per second to x and y; starting from scale 1, x passes 3 after about one
		// second.
		scale.x = this.transform.localScale.x + Time.deltaTime * 2;
		this.transform.localScale = scale;
		scale = this.transform.localScale;
		scale.y = this.transform.localScale.y + Time.deltaTime * 2;
		this.transform.localScale = scale;
		if (this.transform.localScale.x > 3)
		{
			// Children are detached before Destroy so they are not destroyed along with this
			// object.
			this.transform.DetachChildren();
			this.myTrail.emit = false;
			Destroy(this.gameObject);
		}
	}
}
