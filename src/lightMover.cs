/*
 * Declares an empty component class with no fields or methods.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class lightMover : MonoBehaviour
{
}
