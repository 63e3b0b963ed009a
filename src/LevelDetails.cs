/*
 * A plain record of one level's details, with public fields and no methods or logic.
 */
using UnityEngine;


/// <summary>
/// Serializable, so Unity's serializer can read and write the public fields.
/// </summary>
[System.Serializable]
public class LevelDetails {
    public int lID;
    public string lFilename;
    public string lVersion;
    public string lName;
    public string lOwner;
    public string lSerial;
    public int lUploaded;
    public int lRating;
    public int luserRating;
    public bool lBan;
    public int lZoom;
    public int lFav;
    public int lColor;
    public string lWaypoints;
    public string lMapElements;
}
