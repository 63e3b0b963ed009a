/*
 * Runs a ground enemy: its health bar, damage intake, target selection, shooting timer and, for
 * some types, the launch of a bomber. Awake registers a health-bar sprite through
 * GameLogic.instance. The Start coroutine waits for a movement target (except for the lightning
 * spike) and then for a nonzero health multiplier before it scales health and ends a one-second
 * invincibility. ApplyDamage scales tower damage with adjustDamage's per-type table, while
 * fighters, fire and freeze use their own entry points. Death from damage removes the enemy from
 * the static enemy list, and both death and reaching a CPU object remove its sprite and destroy
 * it.
 */
using UnityEngine;
using System.Collections;

public class EnemyLogic : MonoBehaviour {
	public string _name = "";
	public string _desc = "";
	public int _radius = 8;
	public float _rate = 3;
	public int enemyNum = 0;
	public int _myValue = 0;
	public GameObject myHealthBar;
	public bool invincible = true;
	public int myStartHealth = 15;
	public int myHealth = 15;
	Transform myT;
	public Transform target;
	public Transform myParticleTrail;
	public Transform myExplosion;
	public float myHealthMultiplier = 0;
	public Transform myTurret;
	public Transform myTarget;
	public Transform myShootFrom;
	public Transform myProjectile;
	public Transform mzBlast;
	
	public LayerMask targetMask = -1;
	public bool iamDead = false;
	public float mySpeed;
	public float shootCounter = 0;
	public GameObject mySelection;
	
	public int myHealthValue = 0; //number UV
	public EnemyMoveLogic myMoveLogic;
	public int myCurrentWP = 0;
	public int myNextWP = 1;
	public float myDist = 0;
	public float timeOffset = 0;
	public Transform myMoney;
	public ParticleEmitter myFireEmitter;
	public int burnAmount = 0;
	public int burnCap = 10;
	public int burnDamage = 0;
	/// <summary>
	/// Holds up to five distinct transforms chosen by activeTargets; it is cleared only when that
	/// call finds at least one collider.
	/// </summary>
	public UnityScript.Lang.Array lightningTargets = new UnityScript.Lang.Array();
	
	public Transform projectile;
	
	
	
	
	public Sprite myHealthSprite;
	
	public Mesh myLowMeshBase;
	public Mesh myLowMeshTurret;
	
	public void Awake () {
		myT = transform;
		myHealthSprite = GameLogic.instance.SM.AddSprite(myHealthBar, 2, 0.5f, 0, 176, 64, 15, false);
		if (myFireEmitter) myFireEmitter.emit = false;
		// With the low-spec option, the base and turret meshes are replaced by the lighter ones
		// when those are assigned.
		if (GameManager.opt_low_spec) {
			if (myLowMeshBase) {
				MeshFilter tempFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
				tempFilter.mesh = myLowMeshBase;
			}
			if (myLowMeshTurret) {
				MeshFilter tempFilter = (MeshFilter)myTurret.gameObject.GetComponent(typeof(MeshFilter));
				tempFilter.mesh = myLowMeshTurret;
			}
		}
	}
	
	public IEnumerator Start () {
		if (_name != "Enemy Lightning Spike") {
			while (target == null) yield return null; 
			// Reached only after target has been assigned; mySpeed is copied once as 95% of that
			// object's speed, so 2.0 gives 1.9.
			myMoveLogic = (EnemyMoveLogic)target.GetComponent("EnemyMoveLogic");
			mySpeed = myMoveLogic.mySpeed*0.95f;
			myCurrentWP = myMoveLogic.currentWP;
			myT.LookAt(target);
		}
		else {
			// The lightning spike has no movement target and instead stops colliding with every
			// fighter, map element and bomber present at this moment.
			ArrayList tempList = new ArrayList();
			tempList.AddRange(GameObject.FindGameObjectsWithTag ("fighter"));
			tempList.AddRange(GameObject.FindGameObjectsWithTag("map_element"));
			tempList.AddRange(GameObject.FindGameObjectsWithTag("bomber"));
			for (int i=0;i<tempList.Count;i++) {
				GameObject tempObject = (GameObject)tempList[i];
				if (tempObject.collider)
					Physics.IgnoreCollision (tempObject.collider, collider);
			}
		}
		
		while (myHealthMultiplier == 0) yield return null;
		// Execution waits on the line above until the multiplier becomes nonzero. The product is
		// truncated, so 15 health with 0.8 becomes 12.
		myHealth = (int)(myHealth * myHealthMultiplier);
		myStartHealth = myHealth;
		myHealthValue = 10;
		updateHealthUV();
		
		mySelection.active = false;
		// Integer Random.Range excludes its maximum, so a radar's rate is 4 to 24 seconds.
		if (_name == "Enemy Radar") _rate = Random.Range(4,25);
		yield return new WaitForSeconds(1);
		// Damage, fire and freeze have no effect until this point, one second after setup.
		invincible = false;
	}
	
	public void updateHealthUV () {
		if (myHealthSprite != null) {
			// The row offset is 15 plus 16 pixels per tenth; the bar is hidden at full health and
			// shown otherwise.
			myHealthSprite.lowerLeftUV = GameLogic.instance.SM.PixelCoordToUVCoord(0, 15+myHealthValue*16);
			if (myHealthValue == 10) myHealthSprite.hidden = true;
			else myHealthSprite.hidden = false;
		}
	}
	
	
	
	/// <summary>
	/// Hits add to burnAmount until it exceeds burnCap. At that point the emitter starts, with that
	/// hit's damage as burnDamage, and later hits can only raise burnDamage. With burnCap 10 and
	/// hits of 4, the third hit (12) ignites at 4.
	/// </summary>
	public void ApplyFire (int damage) {
		if (!iamDead && myFireEmitter && !invincible) {
			if (!myFireEmitter.emit) {
				burnAmount += damage;
				if (burnAmount > burnCap) {
					myFireEmitter.emit = true;
					burnDamage = damage;
				}
			}
			else {
				if (damage > burnDamage) burnDamage = damage;
			}
		}
	}
	
	public void ApplyFreeze (TowerLogic owner) {
		if (myMoveLogic && !invincible) {
			// Speed drops by 0.7 per freeze while above 0.7 and is otherwise set to 0.4, so 1.5
			// goes to 0.8, then 0.1, then back up to 0.4.
			if (myMoveLogic.mySpeed > 0.7f) myMoveLogic.mySpeed = myMoveLogic.mySpeed - 0.7f;
			else myMoveLogic.mySpeed = 0.4f;
		}
		
		// The freezing tower loses this target on every call, even while the enemy is invincible
		// or has no movement logic.
		owner._myTarget = null;
	}
	
	/// <summary>
	/// As an iterator, nothing in the body runs until the returned IEnumerator is advanced,
	/// normally by StartCoroutine.
	/// </summary>
	public IEnumerator ApplyDamage (int damage, TowerLogic from) {
		if (!iamDead && !invincible) {
			// Tower damage is scaled and then truncated: 3 damage at 0.5 on 10 health gives 8.5,
			// stored as 8.
			if (from) myHealth = (int)(myHealth - adjustDamage(damage, from._name));
			else myHealth -= damage;
			if (myHealth <= 0) {
				myHealth = 0;
				// Setting iamDead before the yield below turns any damage that arrives while the
				// score step is pending into a no-op.
				iamDead = true;
				if (myExplosion)
					Instantiate(myExplosion, myT.position, Quaternion.identity);
				if (GameLogic.instance) {
					if (GameManager.gameType != 1) {
						GameLogic.instance.moneyAdd(_myValue);
						sendMonies (_myValue);
					}
					if (from) from._kills++;
					yield return GameLogic.instance.addScore(_name);
				}
                
                // After the score step, the enemy leaves the static list, and its movement target
                // and health sprite are removed with it.
                GameLogic.enemyList.Remove(this);
                if (target) Destroy(target.gameObject);
				if (myHealthSprite != null) GameLogic.instance.SM.RemoveSprite(myHealthSprite);
				Destroy(gameObject);
			}
			else {
				// Health is stored as rounded tenths clamped to 0..10: 8 of 15 gives 5.33, so 5.
				myHealthValue = (int)Mathf.Clamp(Mathf.Round((float)(myHealth)/(myStartHealth)*10),0,10);
				updateHealthUV();
			}
		}
	}
	
	/// <summary>
	/// Fighter hits skip adjustDamage and credit no tower with the kill; otherwise death follows
	/// the same steps as ApplyDamage.
	/// </summary>
	public IEnumerator ApplyDamageFromFighter (int damage) {
		if (!iamDead && !invincible) {
			myHealth -= damage;
			if (myHealth <= 0) {
				myHealth = 0;
				iamDead = true;
				if (myExplosion)
					Instantiate(myExplosion, myT.position, Quaternion.identity);
				if (GameLogic.instance) {
					if (GameManager.gameType != 1) {
						GameLogic.instance.moneyAdd(_myValue);
						sendMonies (_myValue);
					}
					yield return GameLogic.instance.addScore(_name);
				}
				
				GameLogic.enemyList.Remove(this);
				if (target) Destroy(target.gameObject);
				if (myHealthSprite != null) GameLogic.instance.SM.RemoveSprite(myHealthSprite);
				Destroy(gameObject);
			}
			else {
				myHealthValue = (int)Mathf.Clamp(Mathf.Round((float)(myHealth)/(myStartHealth)*10),0,10);
				updateHealthUV();
			}
		}
	}
	
	public void sendMonies (int val) {
		// Game type 5 shows no money text; the callers already skip type 1 before paying.
		if (GameManager.gameType != 5) {
			Transform aText = Instantiate(myMoney, myT.position, Quaternion.identity) as Transform;
			TextMesh anObj = (TextMesh)aText.gameObject.GetComponent(typeof(TextMesh));
			anObj.text = "$" + val;
		}
	}
	
	/// <summary>
	/// Each call below the rate adds one frame's time. The first call at or past the rate returns
	/// true and resets the counter, so a rate of 3 fires about every 3 seconds of calls.
	/// </summary>
	public bool canShoot () {
		if (shootCounter < _rate) {
			shootCounter += Time.deltaTime;
			return false;
		}
		else {
			shootCounter = 0;
			return true;
		}
	}
	
	Transform bestTarget;
	Collider[] targets;
	float dist;
	float bestDistance;
	public bool activeTarget () {
		// A held target stays while it is within _radius of the turret, or of the body if there is
		// no turret. Once it is out of range it is dropped and this call returns false, so the new
		// search happens on the next call.
		if (myTarget) {
			if (myTurret) {
				if (Vector3.Distance(myTarget.position, myTurret.transform.position) < _radius) return true;
				else {
					myTarget = null;
					return false;
				}
			}
			else {
				if (Vector3.Distance(myTarget.position, myT.position) < _radius) return true;
				else {
					myTarget = null;
					return false;
				}
			}
		}
		else {
			// 9999 works as no limit on distance; bestTarget is cleared so only a target in range
			// is taken.
			bestDistance = 9999;
			bestTarget = null;
			targets = Physics.OverlapSphere (myT.position, _radius, targetMask.value);
			for(int i = 0 ; i < targets.Length; i++) {
                dist = Vector3.Distance(targets[i].transform.position, myT.position);
                if(dist < bestDistance) {
                    bestDistance = dist;
                    bestTarget = targets[i].transform;
                }
			}
			if (bestTarget) {
				myTarget = bestTarget;
				return true;
			}
			else return false;
		}
	}
	
	/// <summary>
	/// Collects up to five targets and skips a transform already listed when it has several
	/// colliders in range; returns whether any were found.
	/// </summary>
	public bool activeTargets () {
		targets = Physics.OverlapSphere (myT.position, _radius, targetMask.value);
		int tempNum;
		if (targets.Length > 0) {
			lightningTargets.Clear();
			tempNum = 0;
			for(int i = 0 ; i < targets.Length; i++) {
				if (tempNum < 5) {
					bool temp_bool = true;
					for (int j = 0 ; j < lightningTargets.Count; j++) {
						if (lightningTargets[j] == (object)targets[i].transform) temp_bool = false;
					}
					if (temp_bool) {
						lightningTargets.Add(targets[i].transform);
						tempNum++;
					}
				}
				else break;
            }
            if (lightningTargets.Count > 0) return true;
			else return false;
		}
		else return false;
	}
	
	public void OnTriggerEnter (Collider other) {
		// Reaching an object whose name contains CPU counts as a success. The first nine play the
		// danger line, the tenth and later play gameover, and no money is paid.
		if (other.transform.name.IndexOf("CPU")>-1) {
			GameLogic.instance.enemiesSucceded++;
			if (GameLogic.instance.enemiesSucceded < 10) GameLogic.instance.gameVO.playVO("danger");
			else GameLogic.instance.gameVO.playVO("gameover");
			if (myHealthSprite != null) GameLogic.instance.SM.RemoveSprite(myHealthSprite);
			Destroy(gameObject);
		}
	}
	
	public void launchBomber () {
		GameObject[] launchPoints = GameObject.FindGameObjectsWithTag("fighterLaunch");
		if (launchPoints.Length > 0) { 
			if (GameManager.instance.can_sfx() && audio)
				audio.Play();
			Vector3 place = launchPoints[Random.Range(0, launchPoints.Length)].transform.position;
			// Aims horizontally toward the world origin: a point at (10, 5, 20) faces along (-10,
			// 0, -20).
			Vector3 targetPoint = new Vector3(0,place.y,0) - place;
			Quaternion targetRotation = Quaternion.LookRotation(targetPoint);
			Transform aP = Instantiate(myProjectile, place, targetRotation) as Transform;
			EnemyBomberLogic tempTLogic = (EnemyBomberLogic)aP.gameObject.GetComponent("EnemyBomberLogic");
			// The bomber inherits the current health, which its Start treats as full, and ten
			// times this enemy's value, so 5 becomes 50.
			tempTLogic.myHealth = myHealth;
			tempTLogic.myValue = _myValue*10;
            // The counter must climb 10,000 seconds plus the rate before canShoot returns true
            // again.
            shootCounter = -10000;
		}
	}
	
	/// <summary>
	/// Looks up a multiplier by this enemy's _name and the tower's name, and unknown enemies or
	/// towers take full damage. A Tank hit by a Gunner for 10 takes 6.
	/// </summary>
	public float adjustDamage (int damage, string from) {
		switch (_name) {
			case "Enemy Scout":
				switch (from) {
					case "Gunner": 
						return damage;
					case "Artillery":
						return damage;
					case "Flame Thrower":
						return damage*0.8f;
					case "Missile Launcher":
						return damage*0.5f;
					case "Laser":
						return damage*0.7f;
					case "Lightning":
						return damage*0.7f;
					default:
						return damage;
				}
			case "Enemy Truck":
				switch (from) {
					case "Gunner": 
						return damage;
					case "Artillery":
						return damage;
					case "Flame Thrower":
						return damage*0.8f;
					case "Missile Launcher":
						return damage*0.5f;
					case "Laser":
						return damage*0.8f;
					case "Lightning":
						return damage*0.8f;
					default:
						return damage;
				}
			case "Enemy APC":
				switch (from) {
					case "Gunner": 
						return damage*0.8f;
					case "Artillery":
						return damage*0.8f;
					case "Flame Thrower":
						return damage*0.6f;
					case "Missile Launcher":
						return damage*0.5f;
					case "Laser":
						return damage*0.9f;
					case "Lightning":
						return damage*0.9f;
					default:
						return damage;
				}
			case "Enemy Tank":
				switch (from) {
					case "Gunner": 
						return damage*0.6f;
					case "Artillery":
						return damage*0.7f;
					case "Flame Thrower":
						return damage*0.4f;
					case "Missile Launcher":
						return damage*0.4f;
					case "Laser":
						return damage;
					case "Lightning":
						return damage;
					default:
						return damage;
				}
			case "Enemy Mech":
				switch (from) {
					case "Gunner": 
						return damage*0.5f;
					case "Artillery":
						return damage*0.6f;
					case "Flame Thrower":
						return damage*0.7f;
					case "Missile Launcher":
						return damage*0.4f;
					case "Laser":
						return damage*0.9f;
					case "Lightning":
						return damage;
					default:
						return damage;
				}
			case "Enemy Radar":
				switch (from) {
					case "Gunner": 
						return damage*0.8f;
					case "Artillery":
						return damage*0.7f;
					case "Flame Thrower":
						return damage;
					case "Missile Launcher":
						return damage*0.8f;
					case "Laser":
						return damage*0.8f;
					case "Lightning":
						return damage;
					default:
						return damage;
				}
			case "Enemy Mortar":
				switch (from) {
					case "Gunner": 
						return damage*0.9f;
					case "Artillery":
						return damage*0.9f;
					case "Flame Thrower":
						return damage;
					case "Missile Launcher":
						return damage*0.4f;
					case "Laser":
						return damage*0.4f;
					case "Lightning":
						return damage*0.6f;
					default:
						return damage;
				}
			// The Enemy Laser is hurt only by Laser towers; every other source, including unknown
			// ones, deals 0.
			case "Enemy Laser":
				switch (from) {
					case "Gunner": 
						return 0;
					case "Artillery":
						return 0;
					case "Flame Thrower":
						return 0;
					case "Missile Launcher":
						return 0;
					case "Laser":
						return damage;
					case "Lightning":
						return 0;
					default:
						return 0;
				}
			default: 
				return damage;
		}
	}
	
	public void Main () {
	
	}
}
