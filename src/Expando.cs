/*
 * Grows a freeze blast on X and Z each frame, fading once it passes a set size. It freezes tower
 * colliders inside a sphere scaled to its size. Start picks the freeze multiplier by difficulty
 * and then runs the growth coroutine, which destroys the object at the set radius.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Expando : MonoBehaviour {

	public Transform debris;
	public float explosionRadius = 8.0f;
	public float expansionSpeed = 0.1f;
	
	public float fadeRate = 10.0f;
	public float fadeStartSize = 5.0f;
	
	public LayerMask freezeMask = -1;
	private int freezeMultiplier = 10;
	private float freezeAmount = 1.0f;
	private Collider[] myFrozenTowers;
	private Transform myT;
	
	private Collider[] targets;
	private bool ok;
	private TowerLogic tLogic;
	
	public IEnumerator Start () {
		
		myT = transform;
		freezeMultiplier = 10;
		debris.particleEmitter.emit = true;
			if(GameManager.gameDifficulty==0){
				freezeMultiplier = 15;
			}else if(GameManager.gameDifficulty>0){
				freezeMultiplier = 20;
			}
		yield return StartCoroutine("Grow");
    }
	
	public IEnumerator Grow (){
	
		while (myT.localScale.x < explosionRadius) {
				Vector3 myScale = myT.localScale;
				myScale.x = myScale.x+expansionSpeed*Time.deltaTime;
				myScale.z = myScale.z+expansionSpeed*Time.deltaTime;
				myT.localScale = myScale;
				
				if(myT.localScale.x > fadeStartSize){
					Color myColor = renderer.material.color;
					myColor.a = myColor.a-fadeRate*Time.deltaTime;
					renderer.material.color = myColor;
				}
				
 			    // The search radius is ten times the Z scale. A collider is frozen only if it was
 			    // not in the previous frame's hits.
 			    targets = Physics.OverlapSphere (myT.position, myT.localScale.z*10, freezeMask.value);
			    
 				if(targets.Length>0){
					foreach(Collider c in targets){
						
						ok = true;
						if(myFrozenTowers!=null){
							foreach(Collider d in myFrozenTowers){
								if(d==c) ok = false;
							}
						}
						
						if(ok && freezeAmount>0){
							tLogic = (TowerLogic)c.gameObject.GetComponent("TowerLogic");
							if(tLogic._name!="Anti Freeze" && !tLogic.amShielded) tLogic.freezeAmount = (freezeMultiplier*freezeAmount);
							tLogic = null;
						}
					}
					myFrozenTowers = targets;
					targets = null;
				}
				
				// Strength falls by 0.5 per second, so a tower caught after one second at
				// multiplier 20 gets 10. After two seconds, newly caught towers get nothing.
				freezeAmount = freezeAmount-Time.deltaTime*0.5f;
				
				yield return null;
        }
		
		Destroy(gameObject);
	
	}
	
	public void Main () {
	}
}
