/*
 * Serializable data record holding one user level's listing details and thumbnail texture.
 */
using UnityEngine;

[System.Serializable]
public class userLevelDetails
{
	public int lID;
	public string lName;
	public string lOwner;
	public string lUserid;
	public int lDownloads;
	public int lRating;
	public bool lFav;
	public Texture2D lThumbnail;
}
