/*
 * Tower missile launched straight along its forward axis at mySpeed. When it hits an "enemy" or a
 * "bomber", it shows an explosion if effects allow and applies myDamage through that target's
 * component. Any other contact except a "tprojectile" also explodes. Collision endings and expiry
 * after myLifeSpan both go through waitForParticles. That removes the missile from the shared list
 * and disables its physics and rendering, then destroys it once the exhaust trail has faded.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class MissileLogic : MonoBehaviour
{	
	public Transform myTarget;
	public float mySpeed;
	public float myDamage;
	public float myLifeSpan;
	private float myLife;
	public float myRadius;
	public LayerMask myLayerMask;
	public TowerLogic myOwner;
	public Transform myExplosion;
	
	private Vector3 targetVector;
	private float targetX;
	private float targetZ;
	
	public ParticleEmitter myExhaust;
	public Rigidbody myRB;
	public Transform myT;
	
	public MissileLogic()
	{
		mySpeed = 10f;
		myDamage = 0f;
		myLifeSpan = 3;
		myLife = 0f;
		myRadius = 0f;
	}
	
	public IEnumerator Start(){
		
	  // The exhaust is turned off when visual-effects mode is on and the parsed fps reading is
	  // below the threshold.
	  if(GameManager.opt_visualfx && UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) < GameManager.fps_threshold) myExhaust.emit = false;
	  else myExhaust.emit = true;
	  
	  myRB.velocity = myT.forward * mySpeed;
	  
	  if(GameManager.gameDifficulty < 2){//only disable colliding between projectiles when at Normal and Easy
	  	for(int i = 0, cnt = GameLogic.tws.Length; i < cnt; ++i){
			if(GameLogic.tws[i] && GameLogic.tws[i].collider)Physics.IgnoreCollision(GameLogic.tws[i].collider, collider);
	 	}
	  }
	  
	  yield return new WaitForSeconds(myLifeSpan);
		
	  StartCoroutine_Auto(waitForParticles());
	}
	
	public void  OnCollisionEnter ( Collision collision  ){
		if(collision.gameObject.tag == "enemy") {
			// The explosion spawns unless visual-effects mode is on and fps is at or below the
			// threshold.
			if(GameManager.opt_visualfx == false || UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold)Instantiate(myExplosion, collision.contacts[0].point, Quaternion.identity);
			EnemyLogic  enemy  =  (EnemyLogic)collision.gameObject.GetComponent("EnemyLogic");
			if(enemy) enemy.StartCoroutine_Auto(enemy.ApplyDamage((int)myDamage, myOwner));
			StartCoroutine_Auto(waitForParticles());
		}else if(collision.gameObject.tag == "bomber"){
			if(GameManager.opt_visualfx == false || UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold)Instantiate(myExplosion, collision.transform.position, Quaternion.identity);
			EnemyBomberLogic  enemy  =  (EnemyBomberLogic)collision.gameObject.GetComponent("EnemyBomberLogic");
			if(enemy) enemy.ApplyDamage((int)myDamage, myOwner);
			StartCoroutine_Auto(waitForParticles());
		}else if(collision.gameObject.tag != "tprojectile"){
			Instantiate(myExplosion, transform.position, Quaternion.identity);
			StartCoroutine_Auto(waitForParticles());
		}
	}
	
	public bool obtainNewTarget(){
		// Returns true and retargets to the nearest collider within myRadius on myLayerMask. When
		// none is found, it returns false and leaves myTarget unchanged.
		var closestDist = 9999f;
		Transform closestTarget = null;
		var cols = Physics.OverlapSphere(myT.position, myRadius, myLayerMask.value);   
    	var dist = 0f;
     	foreach( Collider col  in  cols )
     	{
          	dist = Vector3.Distance(col.transform.position, myT.position);
          	if(dist < closestDist)
          	{
               	closestDist = dist;
               	closestTarget = col.transform;
          	}
     	}
     	if(closestTarget){
     		myTarget = closestTarget;
     		return true;
     	}else{
     		return false;	
     	}
	}
	
	public IEnumerator waitForParticles(){
		GameLogic.tmissileList.Remove(this);
				
		// Removing the collider and rigidbody first stops further hits and motion while the trail
		// fades.
		Destroy(collider);
		Destroy(rigidbody);
		renderer.enabled = false;
		
		if(myExhaust) myExhaust.emit = false;
		
		if(myExhaust) {
		while(myExhaust.particleCount>0) yield return null;
		}
		
		Destroy(gameObject);
	}
}
