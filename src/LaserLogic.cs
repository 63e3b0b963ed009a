/*
 * Continuous laser from a tower. Each physics step it redraws a LineRenderer from the shoot point
 * to 1 unit above the target, damages an EnemyLogic target or awards a "powerup" target, and loops
 * the owner tower's sound. It keeps firing while active time is under myLifeSpan, the target is
 * within myRadius and line of sight holds; then it stops the sound and destroys itself.
 */
using UnityEngine;

[System.Serializable] public class LaserLogic : MonoBehaviour
{	
	public Transform myTarget;
	public Transform myShootFrom;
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
	
	private bool oktoshoot = true;
	private RaycastHit hit;
	private Vector3 myTargetPos;
	private Vector3 endPos;
	private AudioSource myAudioSource;
	
	public LaserLogic()
	{
		mySpeed = 10f;
		myDamage = 0f;
		myRadius = 0f;
		myLifeSpan = 3;
		myLife = 0f;
		myDistance = 0f;
		oktoshoot = true;
	}
	
	public void Start(){
		if(myTarget && myShootFrom){
			// On difficulty 2, a linecast to 2 units above the target must first hit the target's
			// own hierarchy. Otherwise the shot is cancelled before any beam is drawn.
			if(GameManager.gameDifficulty == 2){
				myTargetPos = myTarget.position;myTargetPos.y += 2;
				if(Physics.Linecast(myShootFrom.position, myTargetPos, out hit)){
					if(hit.transform.root != myTarget){
						oktoshoot = false;
						myTarget = null;
					}
				}
			}
			if(myTarget){
				lr.SetVertexCount(2);
				
				if(myTarget.tag == "enemy")enemy = (EnemyLogic)myTarget.gameObject.GetComponent("EnemyLogic");
			}
		}
		if(myOwner) myAudioSource = myOwner.gameObject.audio;
    }
 
    public void FixedUpdate() {
		if(myTarget && myShootFrom) {
			if(GameManager.gameDifficulty == 2){
				myTargetPos = myTarget.position;myTargetPos.y += 2;
				if(Physics.Linecast(myShootFrom.position, myTargetPos, out hit)){
					if(hit.transform.root != myTarget){
						// A blocked line here only clears oktoshoot, so the else branch below ends
						// the beam on this same step.
						oktoshoot = false;
					}
				}
			}
			
			myDistance = Vector3.Distance(myShootFrom.position, myTarget.position);
			if(myLife < myLifeSpan && myDistance < myRadius && myTarget && oktoshoot) {
				if(myAudio && !myAudioSource.isPlaying && GameManager.instance.can_sfx()){
					myAudioSource.clip = myAudio;
					myAudioSource.loop = true;
					myAudioSource.Play();
				}	
				
				lr.SetPosition(0, myShootFrom.position);

				endPos = myTarget.position;
				endPos.y += 1;
				lr.SetPosition(1, endPos);
				
				// Damage per physics step is myDamage/15 clamped to 1..1000: myDamage 300 gives
				// 20.
				if(enemy)enemy.StartCoroutine_Auto(enemy.ApplyDamage((int)Mathf.Clamp(myDamage/15, 1, 1000), myOwner));
				else if(myTarget.tag == "powerup")
				{
				    powerUps  pUps  =  (powerUps)myTarget.gameObject.GetComponent("powerUps");
					pUps.awardPowerup();
				}
				// Lifetime advances only while the beam is actually firing.
				myLife += Time.deltaTime;
			} else {
				if(myOwner) {
				myAudioSource.Stop();
				myAudioSource.loop = false;
				}
				Destroy(gameObject);}
			}
		else {
			if(myOwner) {
			myAudioSource.Stop();
			myAudioSource.loop = false;
			}
			Destroy(gameObject);}
    }
}
