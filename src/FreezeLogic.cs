/*
 * Sends ApplyFreeze, carrying the owning tower, to each object its particles hit.
 */
using UnityEngine;

[System.Serializable] public class FreezeLogic : MonoBehaviour
{
	
	public TowerLogic myOwner;
	public AudioClip myAudio;
	
	public void OnParticleCollision(GameObject other)
	{
		other.SendMessage("ApplyFreeze", myOwner, SendMessageOptions.RequireReceiver);
	}
}
