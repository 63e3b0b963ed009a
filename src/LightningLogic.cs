/*
 * Lightning bolt from a tower whose start point is fixed at the spawn position in Awake. Each
 * physics step it builds a new jagged LineRenderer path toward the target and damages enemy. It
 * fires while active time is below myLifeSpan, the target is inside myRadius, enemy and owner are
 * set and, on difficulty 2, line of sight holds. Otherwise it stops the owner's sound and destroys
 * itself.
 */
using UnityEngine;

[System.Serializable] public class LightningLogic : MonoBehaviour
{	
	public Transform myTarget;
	public Vector3 myShootFrom;
	public float mySpeed;
	public float myDamage;
	public float myRadius;
	public float myLifeSpan;
	private float myLife;
	public TowerLogic myOwner;
	public LineRenderer lr;
	public float myDistance;
	public EnemyLogic enemy;
	public AudioClip myAudio;
	public float arcLength;
	public float arcVariation;
	public float inaccuracy;
	private bool oktoshoot = true;
	private AudioSource myAudioSource;
	private RaycastHit hit;
	
	private Vector3 myTargetPos;
	
	public LightningLogic()
	{
		mySpeed = 10f;
		myDamage = 0f;
		myRadius = 0f;
		myLifeSpan = 3;
		myLife = 0f;
		myDistance = 0f;
		arcLength = 2;
		arcVariation = 2;
		inaccuracy = 1;
		oktoshoot = true;
	}
	
	public void  Awake (){
		myShootFrom = transform.position;
	}
	
	public void  Start (){
		if(myTarget && myOwner){
			if(GameManager.gameDifficulty == 2){
				myTargetPos = myTarget.position;myTargetPos.y += 2;
				if(Physics.Linecast(myShootFrom, myTargetPos, out hit)){
					if(hit.transform.root != myTarget){
						oktoshoot = false;
						myTarget = null;
					}
				}
			}
			lr.SetVertexCount(2);
			myAudioSource = myOwner.gameObject.audio;	
		}
	}
	
	public void FixedUpdate() {
		if(myTarget && myOwner) {
			if(GameManager.gameDifficulty == 2){
				myTargetPos = myTarget.position;myTargetPos.y += 2;
				if(Physics.Linecast(myShootFrom, myTargetPos, out hit)){
					if(hit.transform.root != myTarget){
						oktoshoot = false;
					}
				}
			}
			
			myDistance = Vector3.Distance(myShootFrom, myTarget.position);
			if(myLife < myLifeSpan && myDistance < myRadius && enemy && myOwner && oktoshoot) {	
				if(myAudio && !myAudioSource.isPlaying && GameManager.instance.can_sfx()){
					myAudioSource.clip = myAudio;
					myAudioSource.Play();
				}	
				Vector3 lastPoint = myShootFrom;
				int i = 1;
				lr.SetPosition(0, myShootFrom);  
	         	// Each pass adds a vertex and steps from the last point toward the target; the
	         	// loop ends once a point lands within 2 units of the target.
	         	while( Vector3.Distance(myTarget.position, lastPoint) > 2 ) {
					
					lr.SetVertexCount(i+1);  
					Vector3 fwd = myTarget.position - lastPoint;
			        fwd.Normalize();
			        fwd = Randomize(fwd, inaccuracy);
			        // Step length is drawn between arcLength and arcLength*arcVariation, which is
			        // 2 to 4 units with the defaults.
			        fwd *= Random.Range(arcLength * arcVariation, arcLength);
			        fwd += lastPoint;
					
					lr.SetPosition(i, fwd);  
					
					i++;
					lastPoint = fwd;
				}  
				// Per-step damage is myDamage/20 clamped to 1..1000: myDamage 200 gives 10.
				enemy.StartCoroutine_Auto(enemy.ApplyDamage((int)Mathf.Clamp(myDamage/20, 1, 1000), myOwner));
				myLife += Time.deltaTime;
			} else {
				if(myOwner) myAudioSource.Stop();
				Destroy(gameObject);}
			} 
		else { 
			if(myOwner && myAudioSource) myAudioSource.Stop();
			Destroy(gameObject); }
	}
	
	public Vector3 Randomize( Vector3 v3, float inaccuracy2 ) {
    	// Each axis gets an offset in -0.5..0.5 times inaccuracy2, then the vector is renormalized
    	// so the caller's length scaling stays exact.
    	v3 += new Vector3( Random.Range( 0.5f * -1, 0.5f ), 
    		       	Random.Range( 0.5f * -1, 0.5f ),
            		Random.Range( 0.5f * -1, 0.5f ) ) * inaccuracy2;
        v3.Normalize();
        return v3;
    }
}
