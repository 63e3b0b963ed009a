/*
 * Draws a two-point line from a shooter to a spot 2 units above its target, then destroys its own
 * object once myLifeSpan seconds pass or as soon as either end's transform is gone.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AntiFreezeLogic : MonoBehaviour
{
	
	public Transform myTarget;
	public Vector3 myTposition;
	public Transform myShootFrom;
	public float myLifeSpan = 3.0f;
	private float myLife = 0.0f;
	public LineRenderer lr;
	// Use this for initialization
	public void Start() {
		
		if (myTarget) {
			myTposition = myTarget.position;
			myTposition.y = myTposition.y + 2.0f;
		
			lr.SetVertexCount(2);
			lr.SetPosition(0, myShootFrom.position);
			
			lr.SetPosition(1, myTposition);
		}
	}
	
	public void FixedUpdate() {
		
		if (myTarget && myShootFrom){
			if (myLife < myLifeSpan) {
				// Time.deltaTime inside FixedUpdate gives the fixed step, so myLife counts
				// seconds.
				myLife += Time.deltaTime;
			} else {
				Destroy(gameObject);
			}
		} else {
			
			Destroy(gameObject);
			
		}
	
	}
}
