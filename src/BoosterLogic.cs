/*
 * Draws a beam from a shooter to a point above a tower and turns that tower's mega ring and mega
 * state on. After myLifeSpan seconds, or earlier if either end disappears, killMeOff turns them
 * off again and destroys the beam.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BoosterLogic : MonoBehaviour
{
	
	public Transform myTarget;
	public TowerLogic myTargetLogic;
	public Vector3 myTposition;
	public Transform myShootFrom;
	public float myLifeSpan = 3.0f;
	public LineRenderer lr;
	// Use this for initialization
	public System.Collections.IEnumerator Start() {
		
		if (myTarget) {
			myTposition = myTarget.position;
			myTposition.y = myTposition.y + 2.0f;

		
			lr.SetVertexCount(2);
			lr.SetPosition(0, myShootFrom.position);
			
			lr.SetPosition(1, myTposition);
		
			myTargetLogic.megaRing.active = true;
			myTargetLogic.megaTower = true;
			yield return new WaitForSeconds(myLifeSpan);
			
			killMeOff();
		}
	}
	
	public void FixedUpdate() {
		
		if (!myTarget || !myShootFrom){
			killMeOff();
		}
	
	}
	
	/// <summary>
	/// Can be reached from both the coroutine and FixedUpdate; the tower is reset only if it still
	/// exists.
	/// </summary>
	public void killMeOff() {
		if (myTargetLogic) {
			myTargetLogic.megaRing.active = false;
		myTargetLogic.megaTower = false;
		}
			
		Destroy(gameObject);
	}
}
