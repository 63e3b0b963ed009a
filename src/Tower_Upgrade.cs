/*
 * Shows a tower's upgrade level by swapping the mesh on myMeshFilter, starting with no mesh.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Tower_Upgrade : MonoBehaviour
{
    public Mesh[] upgrades;
    public MeshFilter myMeshFilter;
	public Tower_Upgrade()
	{
	}

	public void Start()
	{
		myMeshFilter.mesh = null;
	}

	public void change_mesh(int item)
	{
		// Level 1 selects upgrades[0]; zero or negative levels clear the mesh instead.
		if (item > 0)
		{
			myMeshFilter.mesh = upgrades[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(upgrades, checked(item - 1))];
		}
		else
		{
			myMeshFilter.mesh = null;
		}
	}

	public void Main()
	{
	}
}
