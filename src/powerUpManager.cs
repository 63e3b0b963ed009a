/*
 * Spawns one power-up at a time after wave 1, on every wave number divisible by puMod: 7 by
 * default, 9 on difficulty 1 and 11 on difficulty 2. Each spawn is parented to a spinner that
 * turns and drifts every fixed step while the game runs. powerUps instances decrement numPowerups
 * when they end, which allows the next spawn, and a looping sound plays while the count is
 * positive.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class powerUpManager : MonoBehaviour
{
	public GameLogic GameLogic; // reference to the main game logic!
	
	public Transform[] powerUps;
	
	public Transform powerupSpinner;
	
	public int numPowerups = 0;
	
	private int lastNum = 99;
	private int lastWave = 0;
	private int puMod = 7;
	
	public void Start() {
		numPowerups = 0;
		lastNum = 99;
		if (GameManager.gameDifficulty == 1)
			puMod = 9;
		else if (GameManager.gameDifficulty == 2)
			puMod = 11;
	}
	
	public void FixedUpdate() {
		if (this.GameLogic.gameStarted && !this.GameLogic.gameOver && !this.GameLogic.gamePause) {
			powerupSpinner.Rotate(Vector3.up * Time.deltaTime * 5);
			
			powerupSpinner.Translate(powerupSpinner.right * Time.deltaTime, Space.World);
			
			// lastWave blocks a second spawn in the same wave; with puMod 7, waves 7, 14 and 21
			// qualify.
			if (this.GameLogic.waveNum > 1 && lastWave != this.GameLogic.waveNum && numPowerups < 1) {
				if (this.GameLogic.waveNum % puMod == 0) {
					numPowerups = 1;				
					lastWave = this.GameLogic.waveNum;
					StartCoroutine_Auto(sendPowerup());
				}
			}
			
			if (numPowerups > 0) {
				if (!audio.isPlaying && GameManager.instance.can_sfx())
				   	audio.Play ();
			} else if (audio.isPlaying) {
				audio.Stop ();
			}
		}
	}
	
	public System.Collections.IEnumerator sendPowerup() {
		if (powerUps.Length > 0) {
			// lastNum starts at 99, outside any index, so the first roll can pick any prefab.
			int r = powerUps.Length > 1 ? lastNum : 0;
			// Rerolls until the pick differs from the previous one, waiting a frame per try; a
			// single prefab is taken again.
			while (r == lastNum && powerUps.Length > 1) {
				r = UnityEngine.Random.Range(0,powerUps.Length);
				yield return null;
			}
			lastNum = r;
			Transform c = (Transform)Instantiate(this.powerUps[r],Vector3.zero, Quaternion.identity);
			
			powerUps puc = (powerUps) c.gameObject.GetComponent("powerUps");
			
			puc.GameLogic = this.GameLogic;
			puc.pManager = this;
			
			c.name = this.powerUps[r].name;
			c.parent = powerupSpinner;
		}
	}
}
