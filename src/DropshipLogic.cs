/*
 * Flies a dropship to a point 15 units above myDestination and lowers it. It then swaps the
 * placeholder for a new tower registered in GameLogic.towerList, climbs back and flies off,
 * speeding up. FixedUpdate drives the approach and the departure, and stops moving the ship while
 * the game is over, paused or quitting. The dropTower coroutine handles the descent, the spawn and
 * the climb, and hands back to FixedUpdate by setting goingHome.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DropshipLogic : MonoBehaviour
{
	public Transform myTower; // the tower it spawns
	public float mySpeed = 10.0f;
	public Vector3 myDestination = Vector3.zero; // where the dropship is going to drop the tower
	public Transform myPlaceHolder;
	public Vector3 myDirection = Vector3.zero; // direction the ufo is travelling
	private bool amDropping = false;
	private bool goingHome = false;
	private Vector3 myFlightDestination;
	private float dist = 0;
	public GameLogic GameLogic; // reference to the main game logic!
	
	public void Start() {
		
		GameLogic = (GameLogic) GameObject.Find("_GameLogic").GetComponent("GameLogic");
	
		myFlightDestination = myDestination;
		myFlightDestination.y = 15.0f;		
		
		// The heading is fixed once from the start point, so the departure continues along the
		// approach direction.
		myDirection = (myFlightDestination - transform.position).normalized;		
	}
	
	public void FixedUpdate() {
		
		if (!this.GameLogic.gameOver && !this.GameLogic.gamePause && !GameManager.wanttoquit) {
		
			if (!amDropping){
				dist = Vector3.Distance (transform.position, myFlightDestination);
				
				if (dist > 0.1f) { 
					// Lerping by a fraction of the remaining distance eases in and never quite
					// arrives, so the 0.1 threshold ends the approach.
					transform.position = Vector3.Lerp(transform.position, myFlightDestination, Time.deltaTime * mySpeed);
				}
				else if (!amDropping) {
					amDropping = true;
					StartCoroutine_Auto(dropTower());
				}
			} else {
					if (goingHome) {
						transform.Translate(myDirection * Time.deltaTime * mySpeed);
						// mySpeed was set to 0 when the climb ended, so the departure accelerates
						// from rest by 10 units per second each second.
						mySpeed = mySpeed + Time.deltaTime * 10;
					}
			}
		}
	}
	
	public System.Collections.IEnumerator dropTower() {
		// The lerp targets 5 but the loop stops at 5.5, since the lerp alone would never reach 5.
		while(transform.position.y > 5.5f) {
			float tempY = Mathf.Lerp(transform.position.y, 5, Time.deltaTime * mySpeed);
			Vector3 tempYY = transform.position;
			
			tempYY.y = tempY;
			
			transform.position = tempYY;
		
			yield return null;
		}
		Destroy(myPlaceHolder.gameObject);
		
		Transform t = (Transform)Instantiate(myTower, myDestination,Quaternion.identity);
		
		t.name = myTower.name;
		
		// The new tower is wrapped in a tower entry so GameLogic can track it alongside the
		// others.
		TowerLogic tl = (TowerLogic) t.gameObject.GetComponent("TowerLogic");
		
		tower tt = new tower();
		
		tt.tLogic = tl;
		
		GameLogic.towerList.Add(tt);
		
		tt = null;
		tl = null;
		
		while(transform.position.y < 15) {
			float tempY = Mathf.Lerp(transform.position.y, 15.5f, Time.deltaTime * mySpeed);
			Vector3 tempYY = transform.position;
			
			tempYY.y = tempY;
			
			transform.position = tempYY;
		
			yield return null;
		}
		
		goingHome = true;
		mySpeed = 0;
	}
}
