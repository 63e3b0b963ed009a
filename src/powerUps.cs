/*
 * Moves a spawned power-up along its spinner parent's local z from -80 toward 80 while it tumbles.
 * It ends in one of three ways: it reaches 80, an enemy hits it, or a tower projectile hits it,
 * which grants the power-up through GameLogic.addPowerup. Each ending decrements
 * pManager.numPowerups and destroys the object; only the enemy and projectile endings also disable
 * it first.
 */
using System;
using UnityEngine;

[System.Serializable]
public class powerUps : MonoBehaviour
{
	public powerUpManager pManager;
	public GameLogic GameLogic;
	
	public Transform myParticles;
	public Transform myExplosion;
	
	private float deltaMove = 1.5f;
	private Transform myTransform;
	
	public void Start() {
		myTransform = transform;
	
		// Start places the power-up at local z -80 on the spinner and at world height 1, so each
		// one begins at the same spot on the spinner.
		Vector3 localPos = myTransform.localPosition;
		localPos.z = -80;
		myTransform.localPosition = localPos;
		
		Vector3 pos = myTransform.position;
		pos.y = 1;
		myTransform.position = pos;
		
		// Collisions with every tower in GameLogic.tws are ignored, so the power-up passes through
		// towers.
		foreach (GameObject tower in GameLogic.tws) {
			if (tower.collider) Physics.IgnoreCollision(tower.collider, this.collider);
		}
		
		myParticles.renderer.material = renderer.material;
	}
	
	public void FixedUpdate() {
		if (!this.GameLogic.gameOver && !this.GameLogic.gamePause && !GameManager.wanttoquit) {
			if (myTransform.localPosition.z < 80) {
				Vector3 localPos = myTransform.localPosition;
				// At 1.5 units per second, the trip from -80 to 80 takes about 107 seconds of
				// unpaused play.
				localPos.z = myTransform.localPosition.z + (Time.deltaTime * deltaMove);
				myTransform.localPosition = localPos;
			} else {
		
				pManager.numPowerups = pManager.numPowerups - 1;
				Destroy(gameObject);
			}
		
			myTransform.Rotate(new Vector3(1f,1.4f,0.7f * -1) * deltaMove);
		}	
	}
	
	public void OnCollisionEnter(Collision collision) {
		if (!enabled) return;	// already taken this step
		
		// Tags are checked on the root object, so hits on child colliders still count.
		Transform collisionParent = collision.transform.root;
		
		if (collisionParent.CompareTag("enemy")) {
			Instantiate(myExplosion, this.transform.position, Quaternion.identity);
			pManager.numPowerups = pManager.numPowerups - 1;
			
			this.GameLogic.gameVO.playVO("pDestroyed");
			enabled = false;
			Destroy(gameObject);
		} else if (collisionParent.CompareTag("tprojectile")) {
			awardPowerup();
		}
	}
	
	public void awardPowerup() {
		if (!enabled) return;	// already taken this step
		
		// The enabled check above makes a second projectile hit before destruction grant nothing.
		this.GameLogic.gameVO.playVO("pAvailable"); // play the power up soundclip!
		
		Instantiate(myParticles, this.transform.position, Quaternion.identity);
		this.GameLogic.addPowerup(this.name);
		pManager.numPowerups = pManager.numPowerups - 1;
		enabled = false;
		Destroy(gameObject);
	}
}
