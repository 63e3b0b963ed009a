/*
 * Moves a coin, lying flat at height 2, toward GameLogic.instance.final_cpu and destroys it after
 * 8 seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class Money : MonoBehaviour
{
	public Transform myT;
	private float yVelocity = 0f;

	public void Start()
	{
		UnityEngine.Object.Destroy(this.gameObject, 8f);
	}

	public void Update()
	{
		// The Lerp factor starts at zero and grows with elapsed time, so the coin speeds up.
		float moveSpeed = yVelocity;
		myT.position = Vector3.Lerp(myT.position, GameLogic.instance.final_cpu.position, Time.deltaTime * moveSpeed);
		myT.eulerAngles = new Vector3(90f, 0f, 0f);
		float lockY = 2f;
		Vector3 temp = myT.position;
		temp.y = lockY;
		myT.position = temp;
		yVelocity += Time.deltaTime;
	}

	public void Main()
	{
	}
}
