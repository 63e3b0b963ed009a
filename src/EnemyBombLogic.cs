/*
 * Destroys this bomb on its first collision with anything whose name lacks "ighter", spawning
 * myExplosion there if assigned; beenUsed blocks repeats within the frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EnemyBombLogic : MonoBehaviour
{
	public Transform myExplosion;
	private bool beenUsed;

	public EnemyBombLogic()
	{
		this.beenUsed = false;
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (this.beenUsed != true && collision.transform.name.IndexOf("ighter") == -1)
		{
			this.beenUsed = true;
			if ((bool) this.myExplosion)
				Instantiate(this.myExplosion, this.transform.position, Quaternion.identity);
			Destroy(this.gameObject);
		}
	}
}
