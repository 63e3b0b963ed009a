/*
 * Serializable record of a user level's ID, name, owner and thumbnail.
 */
using System;
using UnityEngine;

[Serializable]
public class a_userLevelDetails
{
	public int lID = 0;
	public string lName = null;
	public string lOwner = null;
	public Texture2D lThumbnail = null;
}
