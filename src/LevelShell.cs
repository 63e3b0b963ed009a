using System;
using UnityEngine;

/// <summary>
/// Holds one built-in level as set in the inspector; fileIO.GOread turns it into a LevelDetails.
/// Waypoints are "x@z" lines, map elements "x@z@rotation@name" lines.
/// </summary>
[Serializable]
public class LevelShell : MonoBehaviour
{
	public string lVersion = "1";
	public string lOwner = string.Empty;
	public string lID = string.Empty;
	public string lName = string.Empty;
	public int lColor = 0;
	public bool lUploaded = false;
	public string lZoom = "0";
	public string lWP = string.Empty;
	public string lMAP = string.Empty;
}
