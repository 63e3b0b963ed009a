/*
 * Draws a two-point beam from a shooter to 2 units above its target and destroys itself after
 * myLifeSpan seconds. It goes sooner once the target or the shooter is gone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class HealthLogic : MonoBehaviour
{
	
	public Transform myTarget;
	public Vector3 myTposition;
	public Transform myShootFrom;
	
	public float myLifeSpan;
	private float myLife;
	
	public TowerLogic myOwner;
	public LineRenderer lr;
	
	public HealthLogic()
	{
		myLifeSpan = 3f;
		myLife = 0f;
	}
	
	public IEnumerator Start(){
		if(myTarget){
			myTposition = myTarget.position;
			myTposition.y += 2;
			
			lr.SetVertexCount(2);
			lr.SetPosition(0, myShootFrom.position);
			lr.SetPosition(1, myTposition);
		
		yield return new WaitForSeconds(myLifeSpan);
		Destroy(gameObject);
		}
		yield return null;
	}
	
	public void FixedUpdate() {
      if(!myTarget || !myShootFrom) Destroy(gameObject);
    }
}
