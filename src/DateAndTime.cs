/*
 * Declares a serializable Unity component whose constructor and Main do nothing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DateAndTime : MonoBehaviour
{
	public DateAndTime()
	{
	}

	public void Main()
	{
	}
}
