/*
 * Small serializable holder classes: one for a road piece's segment length and material, the
 * others each wrapping one logic component reference.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// The Serializable attribute lets Unity save these classes when they sit in other objects' fields.
/// </summary>
[System.Serializable]
public class roadBits
{
	public float seglen;
	public UnityEngine.Material mat; 
}


[System.Serializable]
public class enemy
{
	public EnemyLogic eLogic; 
}

[System.Serializable]
public class tower
{
	
	public TowerLogic tLogic;
	
}

[System.Serializable]
public class tmissile
{	
	public MissileLogic tmLogic;	
	
}

[System.Serializable]
public class emissile
{	
	public MissileLogicEnemy emLogic;
	
}

[System.Serializable]
public class dropship
{	
	public DropshipLogic dsLogic;	
	
}
