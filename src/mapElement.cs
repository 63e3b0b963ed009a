using System;
using UnityEngine;

/// <summary>
/// A scenery item placed on a level; myNum is its 1-based place in the level's map elements.
/// mySelectionGood is shown while the item is the level builder's selection.
/// </summary>
[Serializable]
public class mapElement : MonoBehaviour
{
	public int myNum;
	public Transform mySelectionGood;
	private LevelBuilderLogic builder;

	public void Start()
	{
		GameObject logic = GameObject.Find("_LevelBuilderLogic");
		if (logic)
			builder = (LevelBuilderLogic)logic.GetComponent("LevelBuilderLogic");
	}

	public void Update()
	{
		if (builder && mySelectionGood && builder.mySelectedItem == transform)
			mySelectionGood.gameObject.active = true;
	}
}
