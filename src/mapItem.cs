using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save and show these public fields, including inside lists.
/// </summary>
[Serializable]
public class mapItem
{
    public Vector3 mPosition;
    public int mRotation;
    public string mItemName;
};
