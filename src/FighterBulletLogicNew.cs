/*
 * Short-lived visual beam whose LineRenderer endpoints are set by its spawner; it is removed after
 * half a second.
 */
using UnityEngine;

[System.Serializable] public class FighterBulletLogicNew : MonoBehaviour
{
	public LineRenderer lr;
	
	public void  Start (){
		Destroy(gameObject, 0.5f);	
	}
}
