/*
 * Pulses this object's light while the linked tower has boost left, and keeps it dark otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BoosterLightPulse : MonoBehaviour
{
	public TowerLogic myBooster;
	public float duration = 2.0f;
	private float phi = 0.0f;
	
	private float amplitude = 0.0f;
	public void Update() {
		if (myBooster.boostAmount > 0) {
			phi = ((Time.time) / duration) * 2 * Mathf.PI;	
			// Cosine is mapped into 0..1; with duration 2, intensity is 1 at t=0, 0 at t=1 and 1
			// again at t=2.
			amplitude = Mathf.Cos (phi) * 0.5f + 0.5f; 
			light.intensity = amplitude;
		} else {
			light.intensity = 0;
		}
	}
}
