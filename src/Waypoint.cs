using System;
using UnityEngine;

/// <summary>
/// A level builder waypoint; myNum is its 1-based place in LevelBuilderLogic.wayPoints.
/// </summary>
[Serializable]
public class Waypoint : MonoBehaviour
{
	public int myNum;
}
