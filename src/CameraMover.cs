/*
 * Drives the orthographic main camera from the game state in GameLogic and GameManager. Start is a
 * coroutine that waits for GameManager.camBounds to be set, then fixes the opening zoom and
 * records the resting position and the screen centre that Update uses. Each frame, Update eases
 * the zoom and position: toward camBounds before play, toward a tighter zoom and a panned or
 * item-following position while GameLogic.amZooming is set, and back to the start otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraMover : MonoBehaviour {
	public GameLogic GameLogic;
	public Texture2D crosshair;
	public Texture2D crosshair_L;
	public Texture2D crosshair_R;
	public Texture2D crosshair_U;
	public Texture2D crosshair_D;
	private Vector3 myInitialPos;
	private float myInitialView;
	
	public int sWidth=0;
	public int sHeight=0;
	public int sWidthC=0;
	public int sHeightC=0;
	public float mX=0;
	public float mY=0;
	private Transform myT;
	private Camera cM;
	
	private float dmX;
	private float dmY;
	
	public IEnumerator  Start ()
	{
		myT = transform;
		cM = Camera.main;
		
		while(GameManager.camBounds == 0)
			yield return 0;
		
		// Sets a floor of 30. The opening size of camBounds + 25 then eases down toward camBounds
		// in Update.
		if(GameManager.camBounds < 30)
			GameManager.camBounds = 30;
		cM.orthographicSize = GameManager.camBounds + 25;
		myInitialPos = myT.position;
		
		sWidth = Screen.width / 2;
		sHeight = Screen.height / 2;
		
		sWidthC = (Screen.width / 2) - 64;
		sHeightC = (Screen.height / 2) - 64;

	}
	
	public void Update() {
		
		
		if(!this.GameLogic.gameStarted && !this.GameLogic.gameOver && !GameManager.firstPlay) {
			cM.orthographicSize = Mathf.Lerp(cM.orthographicSize, GameManager.camBounds, Time.deltaTime * 1.5f);
		}
		else if(this.GameLogic.gameStarted && !this.GameLogic.gameOver && !this.GameLogic.gamePause) {
		
		
		if(this.GameLogic.amZooming) {
			cM.orthographicSize = Mathf.Lerp(cM.orthographicSize, GameManager.camBounds / 3, Time.deltaTime * 5);
			
			if(!this.GameLogic.mySelectedItem) {
			
				// This is the offset from the screen centre in scaled units. For example, on a
				// 1280-wide screen a mouse x of 1140 gives (1140 - 640) * 0.003 = 1.5.
				mX = (Input.mousePosition.x - sWidth) * 0.003f;
				mY = (Input.mousePosition.y - sHeight) * 0.003f;
				
				// The camera holds still only when both axes are inside the ±0.3 dead zone.
				if(mX < 0.3f && mX > 0.3f * -1 && mY < 0.3f && mY > 0.3f * -1)
					return;
				
				// The pan rate grows with the distance past the dead zone. Dividing by timeScale
				// keeps the pace when game time is slowed. An axis still inside the zone gets a
				// negative t, which Lerp clamps to 0, so that axis does not move.
				dmX = (Time.deltaTime * (Mathf.Abs(mX) - 0.3f))/Time.timeScale;
				dmY = (Time.deltaTime * (Mathf.Abs(mY) - 0.3f))/Time.timeScale;
				
				if(mX > 0) {
					var myPos = myT.position;
					myPos.x = Mathf.Lerp(myT.position.x, 40.0f, dmX);
					myT.position = myPos;
				} else if(mX < 0) {
					var myPos = myT.position;
					myPos.x = Mathf.Lerp(myT.position.x, 40*-1, dmX);
					myT.position = myPos;
				}
				
				if(mY > 0) {
					var myPos = myT.position;
					myPos.z = Mathf.Lerp(myT.position.z, 20.0f, dmY);
					myT.position = myPos;
				} else if(mY < 0) {
					var myPos = myT.position;
					myPos.z = Mathf.Lerp(myT.position.z, -25, dmY);
					myT.position = myPos;
				}
			} else {
								
				var myPos = myT.position;
				myPos.x = Mathf.Lerp(myT.position.x, this.GameLogic.mySelectedItem.position.x - 0.7f, Time.deltaTime * 5);
				myT.position = myPos;
				
				
				myPos = myT.position;
				myPos.z = Mathf.Lerp(myT.position.z, this.GameLogic.mySelectedItem.position.z - 3.3f, Time.deltaTime * 5);
				myT.position = myPos;
			}
		} else if(Mathf.Round(cM.orthographicSize) != GameManager.camBounds) {
			var myPos = myT.position;
			myPos.x = Mathf.Lerp(myT.position.x, myInitialPos.x, Time.deltaTime * 5);
			myT.position = myPos;
			
			myPos = myT.position;
			myPos.z = Mathf.Lerp(myT.position.z, myInitialPos.z, Time.deltaTime * 5);
			myT.position = myPos;
			
			cM.orthographicSize = Mathf.Lerp(cM.orthographicSize, GameManager.camBounds, Time.deltaTime * 5);
		}
		}
	}
}
