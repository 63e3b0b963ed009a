/*
 * Declares a serializable Unity component whose constructor and Main are empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class myFollower : MonoBehaviour
{
	public myFollower()
	{
	}

	public void Main()
	{
	}
}
