/*
 * Drives a fighter that holds a height of 8, lives at most 13 seconds and steers by physics in
 * FixedUpdate. During its first 3 seconds of active flight it looks for a random target with
 * findTargets. After that, if it has no target, findWayHome points it at a "fighterLaunch" object.
 * While it has a target it turns toward it and, on a regular tick, fires a visual beam and damages
 * the cached enemy directly. The goingHome flag switches that tick from firing to dropping a
 * non-launch target, and lets the fighter be removed once off screen.
 */
using UnityEngine;

[System.Serializable] public class FighterLogic : MonoBehaviour
{
	public GameLogic GameLogic;
	
	public Transform[] shootFrom;
	public LayerMask targetMask = -1;
	public Transform myTarget;
	
	public Transform myProjectile;
	public Transform myMBlast;
	public Transform myExplosion;
	public AudioClip myShootAudio;
	
	public float flyingtime = 0.0f;
	public int myFighterNum = 99;
	
	private bool haveHadTarget = false;
	private bool goingHome = false;
	private float myY;
	private bool canShoot = false;
	
	private Transform myT;
	private Rigidbody myR;
	
	private EnemyLogic enemy;
	private int shootCounter = 0;
	
	public void  Start (){
		GameLogic = (GameLogic)GameObject.Find("_GameLogic").GetComponent("GameLogic");
		
		myY = 8f;
		myR = rigidbody;
		myT = transform;
		Vector3  _pos  =  myR.position;
		_pos.y = myY;
		myR.position = _pos;
		Destroy(gameObject, 13);
	}
	
	public void  FixedUpdate (){
		// Flight time and steering stop while the game is over, paused or being quit, so the
		// 3-second search window counts only active time.
		if(!GameLogic.gameOver && !GameLogic.gamePause && !GameManager.wanttoquit && GameLogic){
			flyingtime += Time.deltaTime;
			
			if(myTarget){
				Vector3  targetPos  =  myTarget.position;
				targetPos.y = myY;
				
				Vector3  _direction  =  (targetPos - myR.position);
				// Lerp by Time.deltaTime turns only a small part of the remaining angle each step,
				// giving a gradual arc instead of an instant snap.
				myT.rotation = Quaternion.Lerp(myT.rotation, Quaternion.LookRotation(_direction), Time.deltaTime);

				myR.velocity = myT.forward * 20;
			
				// The counter runs from 0 to 5, so this branch runs once every sixth physics step.
				if(shootCounter > 4){ //only shoot every Nth frame
					shootCounter = 0;
					if(!goingHome){
						if(Vector3.Distance(myR.position, targetPos) < 35){
							// The int overload of Random.Range excludes its upper bound, so index
							// 0, 1 or 2 is picked; shootFrom needs at least three entries.
							Transform  _shootFrom  =  shootFrom[Random.Range(0, 3)];
					
							Vector3  _direction2  =  (myTarget.position - _shootFrom.position);
							Instantiate(myMBlast, _shootFrom.position, _shootFrom.rotation);
							Transform  bullet  =  (Transform)Instantiate(myProjectile, _shootFrom.position, Quaternion.LookRotation(_direction2));
							
							FighterBulletLogicNew  fblnew  =  (FighterBulletLogicNew)bullet.gameObject.GetComponent("FighterBulletLogicNew");
							// Damage comes from here, not from the spawned beam, and scales with
							// the wave: wave 4 deals 12 per shot.
							enemy.StartCoroutine_Auto(enemy.ApplyDamageFromFighter(GameLogic.waveNum * 3));
							fblnew.lr.SetPosition(0, _shootFrom.position);
							fblnew.lr.SetPosition(1, myTarget.position);
							
							if(myShootAudio && GameManager.instance.can_sfx()){
								audio.clip = myShootAudio;
								audio.Play();
							}
						}
					}
					else if(!myTarget.CompareTag("fighterLaunch")){//returning home so don't keep firing on the target
						myTarget = null;
					}
				}
				else{
					shootCounter++;
				}
			}
			else{
		
				if(flyingtime < 3){ //find the taget
					findTargets();	
				}
				else{ //find the way home
					findWayHome();	
				}
			}
		}
	}
	
	public void findTargets(){
		Vector3  _pos  =  myR.position;
		_pos.y = 0.5f;
		Collider[]  cols  =  Physics.OverlapSphere(_pos, 60, targetMask.value);
		if(cols.Length > 0){
			
			// With the default myFighterNum of 99, the range from 0 is used; any collider may be
			// chosen.
			if(myFighterNum < cols.Length-1){
				myTarget = cols[Random.Range(myFighterNum, cols.Length)].transform;
			}else{
				myTarget = cols[Random.Range(0, cols.Length)].transform;
			}
			
			if(myTarget) enemy = (EnemyLogic)myTarget.gameObject.GetComponent("EnemyLogic");
			if(enemy){
				canShoot = true;	
				haveHadTarget = true;
			}
		}
	}
	
	public void findWayHome(){
		if(!goingHome){
			GameObject[]  gos  =  GameObject.FindGameObjectsWithTag("fighterLaunch");
			if(gos.Length > 0){
				// The start index is myFighterNum while it is below the number of launch points,
				// else 0.
				myTarget = gos[Random.Range(myFighterNum < gos.Length ? myFighterNum : 0, gos.Length)].transform;
				if(myTarget) goingHome = true;
			}
		}
	}
	
	public void  OnCollisionEnter ( Collision collision  ){
		if(myExplosion){
			if(myT)Instantiate(myExplosion, myT.position, Quaternion.identity);
		}
		
		Destroy(gameObject);	
	}
	
	public void  OnBecameInvisible (){
		// Only a fighter heading home is removed when it leaves view, and not while
		// GameLogic.amZooming is set.
		if(goingHome && !GameLogic.amZooming) Destroy(gameObject);
	}
}
