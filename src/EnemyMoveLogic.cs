/*
 * Moves this object along the game logic's left or right waypoint list, one segment at a time,
 * inside a single coroutine. It waits while the game is paused, while enemies are frozen, or while
 * its linked follower lags behind. It destroys itself when stuck too long, when it is left without
 * a follower, or five seconds after the last point.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class EnemyMoveLogic : MonoBehaviour {
	public GameLogic GameLogic;
	public float mySpeed = 5.0f;
	public Transform myFollower;
	Vector3 relativePos;

	public int currentWP;
	private float myStuckTimer = 0f;

	private UnityScript.Lang.Array movePoints = new UnityScript.Lang.Array();
	private Transform myT;

	public bool myLeft = false;

	private Vector3 wp0;
    private Vector3 wp1;
    private float dist;

	
	public System.Collections.IEnumerator Start (){
		myT = transform;
		GameLogic = (GameLogic)GameObject.Find("_GameLogic").GetComponent("GameLogic");
		if(myLeft)movePoints = GameLogic.wayPointsL; else movePoints = GameLogic.wayPointsR;
        currentWP = 0;
		
		for (var i = 0; i < movePoints.Count-1; i++) {
		
			while(GameLogic.gamePause){yield return new WaitForSeconds(0.25f);}
		
			currentWP = i;
			wp0 = (Vector3)movePoints[i];
			wp1 = (Vector3)movePoints[i+1];
			dist = Vector3.Distance(wp0, wp1);
			
			// x is the fraction of the segment covered. Each frame adds speed times frame time
			// divided by segment length, so speed 5 on a 10-unit segment at 0.02 s frames adds
			// 0.01.
			for(var x=0.0f; x<1.0f; x += mySpeed*Time.deltaTime/dist){
				
				while(GameLogic.gamePause){yield return new WaitForSeconds(0.25f);}
				
				myStuckTimer = 0f;
				while(myFollower && Vector3.Distance(myT.position, myFollower.position)>5){
					myStuckTimer += 0.25f;
					// The timer gains 0.25 per wait, so the object is destroyed once the follower
					// has stayed over 5 units away for just over 15 seconds.
					if(myStuckTimer > 15)Destroy(transform.gameObject);
					yield return new WaitForSeconds(0.25f);
				}
				myT.position = Vector3.Lerp(wp0, wp1, x);
				Vector3 myPos = myT.position;
		      	myPos.y = 0.1f;
		    	myT.position = myPos;
				yield return null;
				
				while(GameLogic.enemyFreeze){yield return new WaitForSeconds(0.25f);}
				
			}
			if(!myFollower && i > 1)Destroy(transform.gameObject);
        }
		yield return new WaitForSeconds(5);
		Destroy(transform.gameObject);
    }
	
	public void KillMe(){
		Destroy(gameObject);
	}

	public void Main () {
	}
}
