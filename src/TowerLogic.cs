/*
 * Drives one tower in a tower-defense scene. It holds the tower's stats, charges money for paid
 * repairs and upgrades, paces its actions with timers, picks enemy targets and runs the support
 * actions that heal, energise, thaw or boost nearby towers. Start copies the start values into the
 * live stats for a new game and registers a health-bar sprite. addHealth, addHealthRadar and
 * ApplyDamage each turn health into a 0 to 10 bucket and redraw the bar through updateHealthUV.
 * The can* gates reset their counter when they return true, and the upgrade coroutines charge at
 * once but apply their stat only after an optional countdown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TowerLogic : MonoBehaviour {

	public GameLogic GameLogic;

	public string _name = "";	
	public string _desc = "";
	public int _cost = 10;
	public int _starthealth = 100;
	public float _startradius = 5.0f;
	public float _startdamage = 5.0f;
	public float _startrate = 5.0f;
	public float _rotationSpeed = 20.0f;
	public bool _movable = false;
	public Transform _myTurret;
	public Renderer _myTurretRenderer;
	public Transform _myShootFrom;
	public Transform _myProjectile;
	public Transform _myProjectileCrazy;
	public Transform _myProjectileMega;
	public string _myProjectileName = "";
	public bool megaTower = false;
	public GameObject megaRing;
	public GameObject myHealthBar;
	public Animation myAnimation;
	Transform myT;

	// internal vars
	public Transform _myTarget;
	public int _value = 10;
	public int _health = 100;
	public float _radius = 5;
	public float _damage = 1;
	/// <summary>
	/// _rate is an interval in seconds, not a frequency: the can* gates fire once their counter
	/// reaches it, so a smaller value means faster actions.
	/// </summary>
	public float _rate = 1;
	public int _kills = 0;
	public int _shots = 0;
	public float _myAngle = 3;

	/// <summary>
	/// Price per upgrade level, indexed by radiusPointer, which each finished radius upgrade
	/// advances by one; damageCosts and rateCosts follow the same scheme with their own pointers.
	/// </summary>
	public int[] radiusCosts;
	public int radiusInc = 2;
	public int radiusPointer = 0;
	public Tower_Upgrade myRadiusIndicator;
	/// <summary>
	/// Seconds left before a pending radius upgrade takes effect, shown on the indicator; 0 when
	/// none is pending.
	/// </summary>
	public int radius_countdown = 0;
	public int[] damageCosts;
	public int damageInc = 3;
	public int damagePointer = 0;
	public Tower_Upgrade myDamageIndicator;
	public int damage_countdown = 0;
	public int[] rateCosts;
	public float rateInc = 0.1f;
	public int ratePointer = 0;
	public Tower_Upgrade myRateIndicator;
	public int rate_countdown = 0;

	//
	public LayerMask targetMask = -1;
	public LayerMask missileTargetMask = -1;
	public float shootCounter = 0.0f;
	public float healthCounter = 0.0f;
	public float afreezeCounter = 0.0f;
	public float energiseCounter = 0.0f;
	public Transform radius_object;
	public Transform mzBlast;
	public Light mzLight;
	public Transform myScorch;
	public Transform myScorchParent;
	public int towerNum = 0;

	public AudioClip myShootAudio;
	/// <summary>
	/// Chain of up to 5 enemy Transforms kept between calls of activeTargets; null entries are
	/// dropped when it is rescanned.
	/// </summary>
	public UnityScript.Lang.Array lightningTargets = new UnityScript.Lang.Array();
	public GameObject mySelection;

	/// <summary>
	/// Health bucket from 0 to 10 that picks the health-bar sprite row; 10 means full.
	/// </summary>
	public int myHealthValue = 0;
	public Transform myBigExplosion;
	public ParticleEmitter mySmoke;
	public Transform myFighter;
	float bestDistance = 9999;
	Transform bestTarget;
	Collider[] targets;
	float dist;
	GameObject[] launch;
	Transform fighter;
	FighterLogic FL;
	/// <summary>
	/// Counts calls to activeTarget so that only every third call does the full range check and
	/// search.
	/// </summary>
	int targetStep = 0;
	public float freezeAmount = 0;
	public float shieldAmount = 0;
	/// <summary>
	/// Charge on a 0 to 100 scale: boostTowers spends it and energiseTowers refills it in steps of
	/// 15.
	/// </summary>
	public int boostAmount = 100;

	public  Material myNormalMaterial;
	public  Material myFrozenMaterial;
	public  Material myShieldedMaterial;
	public  bool amShielded = false;
	public  int visualState = 0;

	public  Sprite myHealthSprite;
	public  Mesh myLowMeshBase;
	public  Mesh myLowMeshTurret;
	public  GameObject myIssueIndicator;

	public bool lockRotation = false;
	public bool lockingRotation = false;

	Vector3 gray;

	Vector3 relativePos;
	Quaternion rot;
	float angle;

	float tradius;

	void Awake()
	{
		this.GameLogic = GameLogic.instance;

		myT = transform;
		lockRotation = false;
		// populate upgradindicator if gamelogic knows there are upgrade indicators
		if (GameManager.gameDifficulty>0)
		{
			if (!myRateIndicator)
				myRateIndicator = (Tower_Upgrade)gameObject.GetComponent("Tower_Upgrade");
			if (!myRadiusIndicator)
				myRadiusIndicator = (Tower_Upgrade)gameObject.GetComponent("Tower_Upgrade");
			if (!myDamageIndicator)
				myDamageIndicator = (Tower_Upgrade)gameObject.GetComponent("Tower_Upgrade");
		}

		// Low-spec mode swaps the base and turret meshes for the lighter ones when those are set.
		if (GameManager.opt_low_spec)
		{
			if (myLowMeshBase)
			{
				MeshFilter tmp = (MeshFilter)GetComponent(typeof(MeshFilter));
				tmp.mesh = myLowMeshBase;
			}
			if (myLowMeshTurret)
			{
				MeshFilter tmp = (MeshFilter)_myTurret.gameObject.GetComponent(typeof(MeshFilter));
				tmp.mesh = myLowMeshTurret;
			}
		}

		// Starts at the full bucket, which updateHealthUV keeps hidden.
		myHealthValue = 10;
	}

	// Use this for initialization
	void Start () 
	{
		myIssueIndicator.active = false;
		myNormalMaterial = renderer.material;
		megaTower = false;
		amShielded = false;
		if (megaRing)
			megaRing.active = false;
		if (mzLight)
			mzLight.enabled = false;
		// A loaded game keeps the stats already on the component; only a new game resets them from
		// the start values.
		if (!GameManager.loadSavedGame) {
			// set radius and defaults if it's a new game
			_damage = _startdamage;
			_radius = _startradius;
			_rate = _startrate;
			_health = _starthealth;
		}
		if (radius_object) {
			// this set's the size of the tower preview ghost
			radius_object.localScale = new Vector3(_radius / 5.9f, _radius / 5.9f, _radius / 5.9f);
			radius_object.gameObject.active = false;
		}
		if (_myProjectile)
			this._myProjectileName = _myProjectile.transform.name;
		mySelection.active = false;
		myScorchParent = GameObject.Find("_ScorchElements").transform;
		// Only a tower named Radar collects the fighterLaunch points that launchFighter picks
		// from.
		if (_name == "Radar")
			launch = GameObject.FindGameObjectsWithTag("fighterLaunch");
		myHealthSprite = GameLogic.instance.SM.AddSprite(myHealthBar, 2.0f, 0.5f, 0, 176, 64, 15,false);
		updateHealthUV();
	}

	public Vector3 getShootPos()
	{
		// A Missile Launcher scatters each shot around its muzzle by up to 0.8 units sideways and
		// 0.3 up or down; other towers fire from the muzzle point itself.
		if (_name == "Missile Launcher")
			return new Vector3(_myShootFrom.position.x + Random.Range(0.8f * -1, 0.8f), _myShootFrom.position.y + Random.Range(0.3f * -1,0.3f), _myShootFrom.position.z);
		else
			return _myShootFrom.position;
	}

	public void updateHealthUV()
	{
		if (myHealthSprite != null) {
			// Each bucket step shifts the sprite's lower-left UV by 16 pixels, so bucket 4 reads
			// from pixel row 15 + 64 = 79. Buckets 9 and 10 hide the bar.
			myHealthSprite.lowerLeftUV = GameLogic.instance.SM.PixelCoordToUVCoord(0, 15 + (myHealthValue * 16));

			if (myHealthValue>8)
				myHealthSprite.hidden = true;
			else
				myHealthSprite.hidden = false;
		}
	}

	/// <summary>
	/// Paid repair: charges amt and adds it to the tower's value, but restores full start health
	/// whatever amt is, then stops the smoke.
	/// </summary>
	public void  addHealth(int amt)
	{
		GameLogic.spent += amt;	
		GameLogic.money -= amt;	
		_value += amt;
		_health = _starthealth;

		// Health is scaled to 0..10 and rounded, e.g. 37 of 100 gives 3.7, which rounds to 4.
		myHealthValue = (int)Mathf.Clamp(Mathf.Round((float)_health / (float)_starthealth * 10),0,10);
		updateHealthUV();
		if (mySmoke.emit)
			mySmoke.emit = false;
	}

	/// <summary>
	/// Free heal used by healing towers: adds amt capped at start health, e.g. 90 + 25 on a 100
	/// tower gives 100, then updates the bar and stops smoke.
	/// </summary>
	public void  addHealthRadar(int amt)
	{
		_health += amt;

		if (_health > _starthealth)
			_health = _starthealth;

		myHealthValue = (int)Mathf.Clamp(Mathf.Round((float)_health / (float)_starthealth * 10),0,10);
		updateHealthUV();
		if (mySmoke.emit)
			mySmoke.emit = false;
	}

	public IEnumerator addRadius()
	{
		// Money is taken before any waiting, so the charge stands while the upgrade still counts
		// down.
		GameLogic.spent += radiusCosts[radiusPointer];
		GameLogic.money -= radiusCosts[radiusPointer];
		_value += radiusCosts[radiusPointer];

		if (GameManager.gameDifficulty > 0)
		{
			// The countdown lasts one second per level already bought plus one: the second upgrade
			// (pointer 1) shows 2, then 1, then 0, and then applies.
			radius_countdown = radiusPointer + 1;
			while (radius_countdown > 0)
			{
				if (myRadiusIndicator)
					myRadiusIndicator.change_mesh(radius_countdown);
				yield return new WaitForSeconds(1.0f);
				radius_countdown--;
			}
			if (myRadiusIndicator)
				myRadiusIndicator.change_mesh(0);
		}

		// The pointer advances only after the wait, so the next upgrade's price comes from the
		// following slot.
		radiusPointer++;
		_radius = _radius + radiusInc;
		// E.g. radius 5 plus radiusInc 2 gives 7, scaling the radius object to 7 / 5.9, about
		// 1.19.
		radius_object.localScale = new Vector3(_radius / 5.9f, _radius / 5.9f, _radius / 5.9f);
	}

	public IEnumerator addDamage()
	{
		GameLogic.spent += damageCosts[damagePointer];
		GameLogic.money -= damageCosts[damagePointer];
		_value += damageCosts[damagePointer];

		if (GameManager.gameDifficulty > 0)
		{
			damage_countdown = damagePointer + 1;
			while (damage_countdown > 0)
			{
				if (myDamageIndicator)
					myDamageIndicator.change_mesh(damage_countdown);
				yield return new WaitForSeconds(1.0f);
				damage_countdown--;
			}
			if (myDamageIndicator)
				myDamageIndicator.change_mesh(0);
		}

		damagePointer++;
		// Same charge, countdown and pointer steps as addRadius, adding damageInc to the damage.
		_damage = _damage + damageInc;
	}

	public IEnumerator addRate()
	{
		GameLogic.spent += rateCosts[ratePointer];
		GameLogic.money -= rateCosts[ratePointer];
		_value += rateCosts[ratePointer];

		if (GameManager.gameDifficulty > 0)
		{
			rate_countdown = ratePointer + 1;
			while (rate_countdown > 0)
			{
				if (myRateIndicator)
					myRateIndicator.change_mesh(rate_countdown);
				yield return new WaitForSeconds(1.0f);
				rate_countdown--;
			}
			if (myRateIndicator)
				myRateIndicator.change_mesh(0);
		}

		ratePointer++;
		// Lowering the interval speeds the tower up; with _rate 1.0 and rateInc 0.1, the fourth
		// upgrade leaves 0.6 seconds between actions.
		_rate = _rate - rateInc;
	}

	/// <summary>
	/// Unlike the other gates, this one never adds time to shootCounter; it only compares it with
	/// the interval and resets it to 0 on success.
	/// </summary>
	public bool canShoot()
	{
		if (megaTower && _name == "Gunner") {	// mega tower has 6x rate of fire, cause it looks cooler
			// For a mega Gunner the interval is a sixth: _rate 0.6 lets it fire every 0.1 seconds.
			if (shootCounter < _rate / 6) {
				return false;
			} else {
				shootCounter = 0.0f;
				return true;
			}
		} else if (shootCounter < _rate) {
			return false;
		} else {
			shootCounter = 0.0f;
			return true;
		}
		
	}

	public bool canHealth()
	{
		// Time is added only on calls that return false, and the true call resets to 0, so with
		// _rate 5 it returns true on the first call after about 5 seconds of per-frame calls.
		if (healthCounter < _rate) {
			healthCounter += Time.deltaTime;
			return false;
		} else {
			healthCounter = 0.0f;
			return true;
		}
		
	}

	public bool canEnergise()
	{
		// Same gate as canHealth with its own counter, so each support action is timed on its own.
		if (energiseCounter < _rate) {
			energiseCounter += Time.deltaTime;
			return false;
		} else {
			energiseCounter = 0.0f;
			return true;
		}
		
	}

	public bool canAFreeze()
	{
		if (afreezeCounter < _rate) {
			afreezeCounter += Time.deltaTime;
			return false;
		} else {
			afreezeCounter = 0.0f;
			return true;
		}

	}

	public void doShields(float amt)
	{
		// Sets the shielded flag that makes ApplyDamage ignore hits; shieldAmount is only stored
		// here.
		shieldAmount = amt;
		amShielded = true;
	}

	public bool activeTarget()
	{
		// The first two calls of each cycle just report whether _myTarget is set, without checking
		// range.
		if (targetStep < 2) {
			targetStep++;
			if (_myTarget)
				return true;
			else
				return false;
		} else {
			targetStep = 0;
			// While retargeting and this tower is selected, the current target is kept with no
			// range check.
			if((GameLogic.retargeting) && GameLogic.mySelectedItem == transform) {
				if (_myTarget)
					return true;
				else
					return false;
			} else if (_myTarget && Vector3.Distance(_myTarget.position, _myTurret.position) < _radius) {
				return true;
			} else if(GameLogic.numEnemies < 1) {
				return false;
			} else {
				
				bestDistance = 9999;
				bestTarget = null;

				tradius = _radius;
				if (megaTower)
					tradius *= 2;
				// Missile Launchers search with their own layer mask; all other towers use
				// targetMask.
				if(this._name == "Missile Launcher") {
					targets = Physics.OverlapSphere(myT.position, tradius, missileTargetMask.value);
				} else {
					targets = Physics.OverlapSphere(myT.position, tradius, targetMask.value);
				}
				
				// Picks the collider nearest to the tower; 9999 only serves as the starting
				// distance.
				foreach (Collider target in targets) {
					dist = Vector3.Distance(target.transform.position, myT.position);
					if (dist < bestDistance) {
						bestDistance = dist;
						bestTarget = target.transform;
					}
				}
				

				if (bestTarget) {
					_myTarget = bestTarget;
					return true;
				} else {
					return false;	// no targets found
				}
			}
		}
	}

	public bool activeTargets()
	{
		// Tops up the chain to at most 5 distinct enemies in range and returns true while it holds
		// any; a full chain returns true without a new search.
		if (GameLogic.numEnemies<1)
			return false;

		if (lightningTargets.Count == 5)
			return true;

		tradius = _radius;
		if (megaTower)
			tradius *= 2;
		targets = Physics.OverlapSphere(myT.position, tradius, targetMask.value);
	
		if (targets.Length > 0) {
			
			int cur_chain = lightningTargets.Count;
			bool add_target;

			// find up to 5 enemey targets in range
			foreach (Collider target in targets) {
				if (cur_chain < 5) {
					add_target = true;

					// search for duplicates
					for (int k=0; k<lightningTargets.Count; ++k) {
						if ((Transform)lightningTargets[k] == target.transform) {
							add_target = false;
						} else if ((Transform)lightningTargets[k] == null) {
							// throw away dangling references;
							lightningTargets.RemoveAt(k);
							k=k-1;
						}
					}
					
					if (add_target) {
						lightningTargets.Add(target.transform);
						cur_chain++;
					}
				} else {
			 		break; // already have a full decay so we are done;
				}
			}
			
			if(lightningTargets.Count>0) {
				return true;
			} else {
				return false;	
			}
		} else {
			return false;	// no targets in range
		}


	}

	public IEnumerator launchFighter()
	{
		// launch is filled in Start only for a tower named Radar.
		if (launch.Length > 0) {
			if (GameManager.instance.can_sfx())
				audio.Play();
			Vector3 cloc = launch[Random.Range(0,launch.Length)].transform.position;
			// The heading points horizontally from the launch point to the world's vertical axis
			// at the same height, e.g. from (10, 2, 0) it is (-10, 0, 0).
			Vector3 dir = new Vector3(0, cloc.y, 0) - cloc;
			Quaternion rot = Quaternion.LookRotation(dir);
			for (int i=0; i<3; i++) {
				// 3 fighters per cycle
				fighter = (Transform)Instantiate(myFighter,cloc,rot);
				FL = (FighterLogic)fighter.gameObject.GetComponent("FighterLogic");
				FL.myFighterNum = i;
				// Each later fighter spawns 0.9 units lower than the one before, and each starts
				// moving forward at speed 20.
				cloc.y = cloc.y - 0.9f;
				fighter.rigidbody.velocity = fighter.transform.forward * 20;
				// emmit each fighter .45 seconds apart
				yield return new WaitForSeconds(0.45f);
			}

		}
	}

	public void  healTowers(int amt)
	{
		TowerLogic LOGIC;
		Transform shot;
		HealthLogic H;
		// Heals each tower in range plus 0.5 that is below start health by at most amt, e.g. 70 of
		// 100 with amt 50 gets 30, and sends it a health projectile.
		targets = Physics.OverlapSphere(myT.position, _radius + 0.5f, targetMask.value);

		foreach (Collider target in targets) {
			LOGIC = (TowerLogic)target.gameObject.GetComponent("TowerLogic");
			if (LOGIC._health < LOGIC._starthealth) {
				if (LOGIC._starthealth - LOGIC._health > amt)
					LOGIC.addHealthRadar(amt);
				else
					LOGIC.addHealthRadar(LOGIC._starthealth - LOGIC._health);

				shot = (Transform)Instantiate(_myProjectile, _myShootFrom.position, Quaternion.identity);
				shot.name = _name + "'s health";
				if (myShootAudio && GameManager.instance.can_sfx())
				{
					audio.clip = myShootAudio;
					audio.Play();
				}
				H = (HealthLogic)shot.GetComponent("HealthLogic");
				H.myShootFrom = _myShootFrom;
				H.myTarget = target.transform;
				// The owner is this object's own TowerLogic component.
				H.myOwner = (TowerLogic)this.GetComponent("TowerLogic");
			}
		}
	}

	public void  energiseTowers(int amt)
	{
		// numbuffed starts at 1, so the check below stops the loop after two boosters have been
		// topped up.
		int numbuffed = 1;
		TowerLogic LOGIC;
		Transform shot;
		NuclearLogic H;
		targets = Physics.OverlapSphere(myT.position, _radius + 0.5f, targetMask.value);
		foreach (Collider target in targets) {
			if (numbuffed > 2) {	// only 2 can be buffed at a time
				return;
			}
			if (target.transform.root.name.IndexOf("_Booster") > -1) {	// check for a booster before we try to find the tower logic
				LOGIC = (TowerLogic)target.gameObject.GetComponent("TowerLogic");
				// Only boosters below 100 charge get energy, and the top-up is capped: 90 goes to
				// 100 rather than 105.
				if (LOGIC.boostAmount < 100) {

					if (100 - LOGIC.boostAmount > 15) // 15% boost per shot
						LOGIC.boostAmount += 15;
					else
						LOGIC.boostAmount = 100;

					shot = (Transform)Instantiate(_myProjectile, _myShootFrom.position, Quaternion.identity);
					shot.name = _name + "'s nuclear energy";
					if (myShootAudio && GameManager.instance.can_sfx())
					{
						audio.clip = myShootAudio;
						audio.Play();
					}
					H = (NuclearLogic)shot.GetComponent("NuclearLogic");
					H.myShootFrom = _myShootFrom;
					H.myTarget = target.transform;
					numbuffed++;
				}
			}
		}
	}

	public void  afreezeTowers()
	{
		// Clears the freeze on each tower in range plus 0.5 that has any and sends it an Anti
		// Freeze projectile; the freeze is cleared at once, not when the projectile lands.
		targets = Physics.OverlapSphere(myT.position, _radius + 0.5f, targetMask.value);
		if (targets.Length>0) {
			TowerLogic LOGIC = null;
			Transform shot = null;
			AntiFreezeLogic H = null;
			foreach (Collider target in targets) {
				LOGIC = (TowerLogic)target.gameObject.GetComponent("TowerLogic");
				if (LOGIC.freezeAmount > 0) {
					shot = (Transform)Instantiate(_myProjectile, _myShootFrom.position, Quaternion.identity);
					shot.name = _name + "'s Anti Freeze";
					if (myShootAudio && GameManager.instance.can_sfx())
					{
						audio.clip = myShootAudio;
						audio.Play();
					}
					H = (AntiFreezeLogic)shot.GetComponent("AntiFreezeLogic");
					H.myShootFrom = _myShootFrom;
					H.myTarget = target.transform;

					LOGIC.freezeAmount = 0;
				}
			}
		}
	}

	public void  boostTowers()
	{
		if (GameLogic.numEnemies < 1) return;
		// Each boost costs 5 charge, 4 at difficulty 1 and 3 at difficulty 2, and the same number
		// becomes the boost projectile's lifespan; at cost 5 a full 100 charge pays for 20 boosts.
		int boostCost = 5;
		if (GameManager.gameDifficulty == 1)
			boostCost = 4;
		if (GameManager.gameDifficulty == 2)
			boostCost = 3;
		// 15% boost / boost cost %
		targets = Physics.OverlapSphere(myT.position, _radius + 1, targetMask.value);

		string targettree;
		GameObject target;
		TowerLogic LOGIC;
		Transform shot;
		BoosterLogic H;
		foreach (Collider mt in targets) {
			// Once the charge no longer covers one boost, the remaining colliders are passed over.
			if (boostAmount >= boostCost) {
				targettree = mt.transform.root.name;
				// Skips this tower's own hierarchy and any tower whose root name marks it as a
				// booster, nuclear, health, radar or freeze tower.
				if (mt.transform.root != myT.root && !targettree.Contains("Booster") && !targettree.Contains("Nuclear") 
					&& !targettree.Contains("Health") && !targettree.Contains("Radar") && !targettree.Contains("Freeze")) {
					target = mt.gameObject;
					LOGIC = (TowerLogic) target.GetComponent("TowerLogic");

					shot = (Transform)Instantiate(_myProjectile, _myShootFrom.position, Quaternion.identity);
					shot.name = _name + "'s Booster";
					if (myShootAudio && GameManager.instance.can_sfx())
					{
						audio.clip = myShootAudio;
						audio.Play();
					}
					H = (BoosterLogic)shot.GetComponent("BoosterLogic");
					H.myShootFrom = _myShootFrom;
					H.myTarget = target.transform;
					H.myTargetLogic = LOGIC;
					H.myLifeSpan = boostCost;
					boostAmount -= boostCost;
					if (boostAmount < 0)
						boostAmount = 0;

				}
			}
		}
	}

	public void ApplyDamage(int damage)
	{	
		// Shielded towers take no damage; otherwise health drops, the bucket is recomputed and
		// smoke starts once the bucket falls below 5.
		if (!amShielded) {
					
			_health = _health - damage;
		
			myHealthValue = (int)Mathf.Clamp(Mathf.Round((float)_health / (float)_starthealth * 10),0,10);
			updateHealthUV();
			if (myHealthValue < 5 && !mySmoke.emit) 
				mySmoke.emit = true;
		}
	}

	public void slaughter(int amt)
	{
		// Clears the selection, detaches the point-of-view camera, pays amt through moneyAdd and
		// sets health to -1 without redrawing the health bar.
		GameLogic.mySelectedItem = null;
		GameLogic.povCamera.parent = null;
		
		GameLogic.moneyAdd(amt);
		_health = -1;
	}

	public void targetOff()
	{
	}
	
	public void  Main()
	{
	}
}
