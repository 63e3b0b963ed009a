/*
 * Holds green, blue and red board materials assigned in the editor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GroundBoard : MonoBehaviour {
	public Material boardGreen;
	public Material boardBlue;
	public Material boardRed;
}
