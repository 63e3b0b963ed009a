/*
 * Draws a jagged arc from the spawn point to a tower every physics step and damages it while it
 * stays within radius and lifetime. It plays a clip on the owner's audio source during the shot.
 * On difficulty 2, a line check blocks the shot when the first thing hit is not rooted at the
 * target. When the shot ends, the owner's audio is stopped and this object is destroyed.
 */
using UnityEngine;
[System.Serializable]
public class LightningLogicEnemy : MonoBehaviour {

	public Transform myTarget;
	public Vector3 myShootFrom;
	public float mySpeed = 10.0f;
	public float myDamage;
	public float myRadius;
	public float myLifeSpan = 3.0f;
	private float myLife = 0.0f;
	
	public EnemyLogic myOwner;
	
	
	public LineRenderer lr;
	public float myDistance;
	
	private TowerLogic enemy;
	public AudioClip myAudio;
	
	public float arcLength = 2.0f;
	public float arcVariation = 2.0f;
	public float inaccuracy = 1.0f;
	
	
	private bool oktoshoot = true;
	private RaycastHit hit;
	
	private Vector3 myTargetPos;

	public void Awake () {
		myShootFrom = transform.position;
	}
	
	public void Start () {
		if( myTarget && myOwner) {
			
			if(GameManager.gameDifficulty==2){
				myTargetPos = myTarget.position;
				myTargetPos.y+=2;
				// A blocked start drops the target, so no tower is looked up and FixedUpdate
				// destroys the object.
				if ( Physics.Linecast (myShootFrom, myTargetPos, out hit) && hit.transform.root != myTarget) {
					oktoshoot = false;
					myTarget = null;
				}
			}
			
			lr.SetVertexCount(2);
			if(myTarget)enemy = (TowerLogic)myTarget.gameObject.GetComponent("TowerLogic");
		}
	}
	
	public void FixedUpdate () {
		if(myTarget && myOwner){
			
			if(GameManager.gameDifficulty==2){
				myTargetPos = myTarget.position;
				myTargetPos.y+=2;
				if ( Physics.Linecast (myShootFrom, myTargetPos, out hit) && hit.transform.root != myTarget) oktoshoot = false;
			}
			
			myDistance = Vector3.Distance(myShootFrom, myTarget.position);
			if(myLife < myLifeSpan && myDistance<myRadius && enemy && myOwner && oktoshoot){
				
				if(myAudio && !myOwner.gameObject.audio.isPlaying && GameManager.instance.can_sfx()){
					myOwner.gameObject.audio.clip = myAudio;
					myOwner.gameObject.audio.Play();
				}
				
				Vector3 lastPoint, fwd;
				int i; //vertex counter
				
				lastPoint = myShootFrom;
				i = 1;
				
				lr.SetPosition (0,myShootFrom);
        		// Points are added until one lies within 2 units of the target. Each new point
        		// steps along a jittered direction for a random length set by arcLength and
        		// arcVariation.
        		while (Vector3.Distance( myTarget.position, lastPoint)>2.0f)
        				{
            				lr.SetVertexCount(i + 1);

			                //add some randomness
			                fwd = myTarget.position - lastPoint;
			                fwd.Normalize();
			                fwd = Randomize( fwd, inaccuracy);
			                fwd *= Random.Range(arcLength*arcVariation, arcLength);
			                fwd += lastPoint;

			                lr.SetPosition(i, fwd);
			                ++i;
			                lastPoint = fwd;
                			}
				
				// Damage per step is a twentieth of myDamage, clamped to 1–1000. For example, 50
				// gives 2.5, which truncates to 2.
				enemy.ApplyDamage((int)Mathf.Clamp(myDamage/20, 1, 1000));
				
				myLife+=Time.deltaTime;
			}else{
				if(myOwner)myOwner.gameObject.audio.Stop();
				Destroy(gameObject);
			}
		}else{
			if(myOwner)myOwner.gameObject.audio.Stop();
			Destroy(gameObject);
		}
	}
	
	public Vector3 Randomize( Vector3 v3, float inaccuracy2) {
		// Each axis gets an offset of -0.5 to 0.5 scaled by inaccuracy, and the result is
		// renormalized to unit length.
		v3 += new Vector3(Random.Range(0.5f*-1, 0.5f), Random.Range(0.5f*-1, 0.5f), Random.Range(0.5f*-1, 0.5f))*inaccuracy2;
		v3.Normalize();
		return v3;
	}
	
	public void Main () {
	}
}
