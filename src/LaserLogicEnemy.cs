/*
 * Draws a two-point beam from a shooter to a target each physics step, raising the end point by
 * one unit. It damages a tower target every fourth step. It destroys itself when either end is
 * missing, the target is out of radius, or its lifetime has passed.
 */
using UnityEngine;
[System.Serializable]
public class LaserLogicEnemy : MonoBehaviour {
	
	public Transform myTarget;
	public Transform myShootFrom;
	public float mySpeed = 10.0f, myDamage = 0.0f, myRadius = 0.0f, myLifeSpan = 3.0f;
	private float myLife = 0.0f;
	private int hit = 0;
	
	public LineRenderer lr;
	public float myDistance = 0.0f;
	
	public TowerLogic enemy;
	
	public AudioClip myAudio;
	private Vector3 endPos;
	
	public void Start () {
	lr.SetVertexCount (2);
	if( myTarget && myShootFrom && myTarget.tag == "tower") enemy = (TowerLogic)myTarget.gameObject.GetComponent("TowerLogic"); 
	}
	
	public void FixedUpdate () {
		if(myTarget && myShootFrom){
			
			myDistance = Vector3.Distance(myShootFrom.position, myTarget.position);
			if(myLife < myLifeSpan && myDistance<myRadius && myTarget){
				
				lr.SetPosition (0, myShootFrom.position);
				endPos = myTarget.position; endPos.y = endPos.y+1;
				lr.SetPosition (1, endPos);
				
				// The step counter makes damage land on steps 4, 8, 12 and so on.
				hit+=1;
				if(enemy && hit>3){
					enemy.ApplyDamage((int)myDamage);
					hit = 0;
				}
				
				myLife+=Time.deltaTime;
			}else{
				Destroy(gameObject);
			}
		}else{
			Destroy(gameObject);
		}
	}
	
	public void Main () {
	}
}
