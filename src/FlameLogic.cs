/*
 * Flame particle effect fired by a tower. It plays the owner tower's audio while it has a target,
 * and it stops emitting after 2 seconds or once the target leaves myRadius. It destroys itself
 * when its particles have died out, and each particle that hits an "enemy" applies fire damage.
 */
using UnityEngine;

[System.Serializable] public class FlameLogic : MonoBehaviour
{	
	public Transform myTarget;
	public Transform myShootFrom;
	public float mySpeed;
	public float myDamage;
	public float myRadius;
	public float myLifeSpan;
	private float myLife;
	public TowerLogic myOwner;
	public float myDistance;
	
	public ParticleAnimator myParticles;
	public AudioClip myAudio;
	
	private AudioSource myAudioSource;
	private ParticleEmitter myParticleEmitter;
	
	public FlameLogic()
	{
		mySpeed = 10f;
		myDamage = 0f;
		myRadius = 0f;
		myLifeSpan = 3;
		myLife = 0f;
		myDistance = 0f;
	}
	
	public void  Start (){
		myLife = 0f;
		myAudioSource = myOwner.gameObject.audio;
		myParticleEmitter = this.gameObject.particleEmitter;
	}
	
	public void FixedUpdate() {
		myLife += Time.deltaTime;
      	if(myTarget && myOwner) {
			if(myAudio && !myAudioSource.isPlaying && GameManager.instance.can_sfx()){
				myAudioSource.clip = myAudio;
				myAudioSource.Play();
			}
			
			myDistance = Vector3.Distance(myShootFrom.position, myTarget.position);
      		// Emission is switched off only once; the object stays so particles already in flight
      		// can still land.
      		if(myLife > 2f || myDistance > myRadius ) {
				if(myParticleEmitter.emit){
					myParticleEmitter.emit = false;
					myAudioSource.Stop();
				}
     		}
		}
		else{
			if(myParticleEmitter.emit){
				myParticleEmitter.emit = false;
     		
				if(myOwner) myAudioSource.Stop();
			}
		}
		
		if(myParticleEmitter.particleCount < 1 && myLife > 1f)
		{
			if(myOwner) myAudioSource.Stop();
			Destroy(this.gameObject);
		}
    }
	
	public void OnParticleCollision(GameObject other)
	{
		if(other.tag == "enemy") //there were NullRef errors without it...0_o
		{
			EnemyLogic  enemy  =  (EnemyLogic)other.gameObject.GetComponent("EnemyLogic");
			// Damage is myDamage/50 clamped to 1..20: myDamage 400 gives 8 per particle hit.
			enemy.ApplyFire((int)Mathf.Clamp(myDamage/50, 1, 20));
		}
	}
}
