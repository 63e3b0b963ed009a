/*
 * Runs the per-frame simulation for towers, player missiles, enemy missiles and enemies from one
 * Update, working on lists and flags kept on GameLogic. While the game is started and not over,
 * saving or paused, each tower is updated in turn: selection and camera, material state, death,
 * then firing by tower type. Missile projectiles are added to GameLogic's missile lists so the
 * later loops in the same Update steer them. The enemy loop runs whenever the game is started, and
 * handles pause and game over itself. After a tower is destroyed, doTowerThing rebuilds
 * GameLogic.tws a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GameElementManager : MonoBehaviour
{
	/// <summary>
	/// Shared game state: the tower, missile and enemy lists walked below, and the pause, over,
	/// selection and camera fields they consult.
	/// </summary>
	public GameLogic GameLogic;
	/// <summary>
	/// Sprite manager; bounds are refreshed while zooming, and health sprites are removed from it
	/// when their owner dies.
	/// </summary>
	public LinkedSpriteManager SM;
	public Transform lookat_target;

	private int issueFlasher=1;
	private Transform projectile;
	private Vector3 relativePos;
	private Quaternion rot;
	private float angle;
	private Transform scorch;
	private TowerLogic tower;
	private Transform tT;
	private Transform mT;
	private EnemyLogic genemy;
	private Rigidbody sRB;
	private ProjectileLogic s;
	private FreezeLogic Fr;
	private FlameLogic F;
	private LaserLogic L;
	private MissileLogic ML;
	private LightningLogic Li;
	private String eTag;
	private Quaternion rotationTM;
	private MissileLogic tmissile;
	private MissileLogicEnemy emissile;
	private Quaternion rotationEM;
	private EnemyLogic enemy;
	private Rigidbody eRB;
	private Transform eT;
	private float myTempSpeed;
	private MissileLogicEnemy MLe;
	private LightningLogicEnemy Lie;
	private LaserLogicEnemy el;
	private Vector3 gray;
	
	/// <summary>
	/// Each loop reads its list entries through RuntimeServices.GetProperty by property name, so
	/// entries only need a property with that name. An entry whose component reads as false is
	/// removed from the list instead of being processed.
	/// </summary>
	public void Update () {
		if(GameLogic.gameStarted) {
			if(!GameLogic.gameOver && !GameManager.savingGame && !GameLogic.gamePause) {
				// Sprite bounds are recomputed only while GameLogic reports zooming.
				if(GameLogic.amZooming)
					SM.UpdateBounds();
				if(GameLogic.towerList.Count > 0) {
					for(int i = 0; i < GameLogic.towerList.Count; ++i) {
						tower = ((TowerLogic)(RuntimeServices.GetProperty(GameLogic.towerList[i], "tLogic")));
						if(!tower) {
							GameLogic.towerList.RemoveAt(i);
						} else {
							tT = tower.transform;
							if(tower._myTurret)
								mT = tower._myTurret;
							// Towers below 5 health show the issue indicator following
							// GameLogic.issueFlasher; otherwise it is hidden.
							if(tower.myHealthValue < 5)
								tower.myIssueIndicator.active = GameLogic.issueFlasher;
							else
								tower.myIssueIndicator.active = false;
							
							// Selection work runs only when the state changes, since
							// mySelection.active is checked first. The POV camera attaches to the
							// shoot-from point 0.2 up, and Lightning towers move it 0.5 forward on
							// z.
							if(tT == GameLogic.mySelectedItem && !tower.mySelection.active) {
								if(tower.radius_object)
									tower.radius_object.gameObject.active = true;
								tower.mySelection.active = true;
								if(GameLogic.povCamera.parent != tower._myShootFrom) {
									GameLogic.povCamera.parent = tower._myShootFrom;
									GameLogic.povCamera.localPosition = new Vector3(0.0f, 0.2f, 0.0f);
									GameLogic.povCamera.localRotation = Quaternion.identity;
									if(tower._name == "Lightning") {
										Vector3 povPosition = GameLogic.povCamera.localPosition;
										povPosition.z = 0.5f;
										GameLogic.povCamera.localPosition = povPosition;
									}
								}
							} else if(tT != GameLogic.mySelectedItem && tower.mySelection.active) {
								if(tower.radius_object)
									tower.radius_object.gameObject.active = false;
								tower.mySelection.active = false;
								// The camera is detached only if it still hangs under this tower,
								// so a deselected tower cannot pull it away from a newly selected
								// one.
								if(GameLogic.povCamera.parent == tower._myShootFrom) {
									GameLogic.povCamera.parent = null;
									GameLogic.povCamera.position = Vector3.zero;
								}
							}
							
							// visualState caches the material in use (1 frozen, 0 normal, 2
							// shielded), so each material is assigned once per change. While
							// freezeAmount is positive, the death check and all firing are skipped
							// for this tower.
							if(tower.freezeAmount > 0.0f) {
								if(tower.visualState != 1) {
									tower.visualState = 1;
									tT.renderer.material = tower.myFrozenMaterial;
									if(tower._myTurretRenderer)
										tower._myTurretRenderer.material = tower.myFrozenMaterial;
								}
								tower.freezeAmount = (tower.freezeAmount - Time.deltaTime);
							} else {
								if(!tower.amShielded) {
									if(tower.visualState != 0) {
										tower.visualState = 0;
										tT.renderer.material = tower.myNormalMaterial;
										if(tower._myTurretRenderer)
											tower._myTurretRenderer.material = tower.myNormalMaterial;
									}
								} else {
									if(tower.visualState != 2) {
										tower.visualState = 2;
										tT.renderer.material = tower.myShieldedMaterial;
										if(tower._myTurretRenderer)
											tower._myTurretRenderer.material = tower.myShieldedMaterial;
									}
									// The shield drains by frame time; once below 0.1 it is zeroed
									// and cleared, so the next frame restores the normal material.
									tower.shieldAmount = (tower.shieldAmount - Time.deltaTime);
									if(tower.shieldAmount < 0.1f) {
										tower.shieldAmount = 0f;
										tower.amShielded = false;
									}
								}
								// The tower count drops and a scorch decal is laid at ground
								// height 0.02 with a random yaw. The tower object is destroyed,
								// and its list entry is dropped in a later frame once it reads as
								// false.
								if(tower._health <= 0) {
									if(tT == GameLogic.mySelectedItem)
										GameLogic.povCamera.parent = null;
									--GameLogic.numTowers;
									if(tower.myHealthSprite != null)
										SM.RemoveSprite(tower.myHealthSprite);
									scorch = ((Transform)(UnityEngine.Object.Instantiate(tower.myScorch, tT.position, Quaternion.identity)));
									Vector3 scorchPosition = scorch.position;
									scorchPosition.y = 0.02f;
									scorch.position = scorchPosition;
									
									Vector3 scorchAngles = scorch.transform.localEulerAngles;
									scorchAngles.y = UnityEngine.Random.Range(0, 359);
									scorch.transform.localEulerAngles = scorchAngles;
									
									scorch.parent = tower.myScorchParent;
									UnityEngine.Object.Instantiate(tower.myBigExplosion, tT.position, Quaternion.identity);
									UnityEngine.Object.Destroy(tT.gameObject);
									// Starts the delayed rebuild of GameLogic.tws after this
									// tower's removal.
									StartCoroutine(doTowerThing());
								} else {
									// shootCounter only gains time while the tower is alive and
									// unfrozen.
									tower.shootCounter = (tower.shootCounter + Time.deltaTime);
									if(tower._name == "Lightning") {
										tower.mzLight.enabled = false;
										if(tower.canShoot() && tower.activeTargets()) {
												// Each live lightning target gets its own bolt, and
												// entries that read as false are removed. A mega
												// tower doubles radius and damage, e.g. damage 10
												// becomes 20.
												for(int j = 0; j < tower.lightningTargets.Count; ++j) {
												if(!RuntimeServices.ToBool(tower.lightningTargets[j])) {
													tower.lightningTargets.RemoveAt(j);
												} else {
													if(tower.megaTower)
														projectile = ((Transform)(UnityEngine.Object.Instantiate(tower._myProjectileMega, tower._myShootFrom.position, tower._myShootFrom.rotation)));
													else
														projectile = ((Transform)(UnityEngine.Object.Instantiate(tower._myProjectile, tower._myShootFrom.position, tower._myShootFrom.rotation)));
													Li = ((LightningLogic)(projectile.GetComponent("LightningLogic")));
													Li.myOwner = tower;
													Li.myTarget = ((Transform)(tower.lightningTargets[j]));
													Li.enemy = ((EnemyLogic)(((Transform)(tower.lightningTargets[j])).GetComponent("EnemyLogic")));
													if(tower.megaTower){
														Li.myRadius = tower._radius * 2;
														Li.myDamage = tower._damage * 2;
													}
													else {
														Li.myRadius = tower._radius;
														Li.myDamage = tower._damage;
													}
													// This checks mzLight before use, but the line before
													// the shot does not, so Lightning towers are
													// expected to have a muzzle light; it stays lit
													// until the tower's next update.
													if((tower.mzLight) && !tower.mzLight.enabled)
														tower.mzLight.enabled = true;
													// Counted once per bolt, so a volley at three
													// targets adds 3 shots.
													tower._shots++;
												}
											}
										}
									} else if(tower._name == "Anti Freeze") {
										// Support towers act on other towers instead of firing:
										// Anti Freeze, Health with 4, and Nuclear Energy with 2.
										if(tower.canAFreeze())
											tower.afreezeTowers();
									} else if(tower._name == "Health") {
										if(tower.canHealth())
											tower.healTowers(4);
									} else if(tower._name== "Nuclear Energy"){
										if(tower.canEnergise())
											tower.energiseTowers(2);
									} else if(tower._name == "Booster") {
										// The Booster turret spins at 18 degrees per second and
										// only boosts while boostAmount is positive.
										if(mT)
											mT.Rotate((Vector3.up * Time.deltaTime) * 18);
										if(tower.canShoot() && tower.boostAmount > 0)
											tower.boostTowers();
									} else if(tower._name == "Radar") {
										// The Radar turret spins at 25 degrees per second and
										// launches fighters as a coroutine on the tower itself.
										if(mT)
											mT.Rotate((Vector3.up * Time.deltaTime) * 25);
										if(tower.canShoot())
											tower.StartCoroutine(tower.launchFighter());
									} else if(tower.activeTarget()) {								
										// relativePos.y is fixed at 0.3 rather than the height
										// difference. The turret eases toward the target by
										// Time.deltaTime times _rotationSpeed per frame. For
										// example, a speed of 6 at 60 fps closes about a tenth of
										// the remaining angle each frame.
										relativePos = tower._myTarget.position - mT.position;
										relativePos.y = 0.3f;
										rot = Quaternion.LookRotation(relativePos);
										mT.rotation = Quaternion.Lerp(mT.rotation, rot, Time.deltaTime * tower._rotationSpeed);						
										angle = Quaternion.Angle(mT.rotation, rot);
										
										// Firing needs the turret within _myAngle degrees of its
										// aim and the tower's shot check to pass.
										if(angle < tower._myAngle && tower.canShoot()) {
											if(tower.myAnimation) {
												tower.myAnimation.Play();
											}
											
											// Gunner towers deal damage directly through the
											// enemy's ApplyDamage coroutine and spawn no
											// projectile.
											if(tower._name == "Gunner") {
												genemy = ((EnemyLogic)(tower._myTarget).gameObject.GetComponent("EnemyLogic"));
												if(genemy)
													genemy.StartCoroutine(genemy.ApplyDamage((int)tower._damage, tower));
											} else {
												// Prefab priority: the crazy projectile at
												// gameDifficulty 2 if set, then the mega projectile
												// if the tower is mega and has one, else the normal
												// projectile.
												if(GameManager.gameDifficulty == 2 && tower._myProjectileCrazy)
													projectile = ((Transform)(UnityEngine.Object.Instantiate(tower._myProjectileCrazy, tower.getShootPos(), tower._myShootFrom.rotation)));
												else if(tower.megaTower && tower._myProjectileMega)
													projectile = ((Transform)(UnityEngine.Object.Instantiate(tower._myProjectileMega,tower.getShootPos(), tower._myShootFrom.rotation)));
												else
													projectile = ((Transform)(UnityEngine.Object.Instantiate(tower._myProjectile, tower.getShootPos(), tower._myShootFrom.rotation)));	
												// Projectile setup depends on _myProjectileName; a
												// name matching no case leaves the spawned
												// projectile as instantiated.
												switch(tower._myProjectileName) {
													case "missile":
														ML = ((MissileLogic)(projectile.GetComponent("MissileLogic")));
														if(tower.megaTower) {
															ML.myDamage = tower._damage * 2;
															ML.myRadius = tower._radius * 2;
														} else {
															ML.myDamage = tower._damage;
															ML.myRadius = tower._radius;
														}
														ML.myLayerMask = tower.targetMask;
														ML.myTarget = tower._myTarget;
														ML.myOwner = tower;
														// Keeps the missile from colliding with the tower
														// that launched it.
														Physics.IgnoreCollision(projectile.collider, tT.collider);
														// Wrapping the missile in a tmissile entry puts it
														// in the steering loop below.
														tmissile missileItem = new tmissile();
														missileItem.tmLogic = ML;
														GameLogic.tmissileList.Add(missileItem);
														missileItem = null;
														break;
													case "laser":
														L = ((LaserLogic)(projectile.GetComponent("LaserLogic")));
														if(tower.megaTower) {
															L.myDamage = tower._damage * 2;
															L.myRadius = tower._radius * 2;
														} else {
															L.myDamage = tower._damage;
															L.myRadius = tower._radius;
														}
														L.myTarget = tower._myTarget;
														L.myShootFrom = tower._myShootFrom;
														L.myOwner = tower;
														break;
													case "flame":
														F = ((FlameLogic)(projectile.GetComponent("FlameLogic")));
														F.myTarget = tower._myTarget;
														// Flame is the only type where mega scales damage by
														// 4; its radius is never scaled. It is parented to
														// the shoot-from point so it follows the turret.
														if(tower.megaTower)
															F.myDamage = tower._damage * 4;
														else
															F.myDamage = tower._damage;
														F.myRadius = tower._radius;
														F.myShootFrom = tower._myShootFrom;
														F.myOwner = tower;
														projectile.parent = tower._myShootFrom;
														break;
													case "freeze":
														// Freeze projectiles are given only their owner.
														Fr = ((FreezeLogic)(projectile.GetComponent("FreezeLogic")));
														Fr.myOwner = tower;
														break;
													case "shell":
														s = ((ProjectileLogic)(projectile.GetComponent("ProjectileLogic")));
														if(tower.megaTower)
															s.myDamage = tower._damage * 2;
														else
															s.myDamage = tower._damage;
														s.myOwner = tower;
														Physics.IgnoreCollision(projectile.collider, tT.collider);
														// The shell is raised to y 0.6 and launched with a
														// forward impulse of its own mySpeed.
														sRB = projectile.rigidbody;
														Vector3 shellPosition = sRB.position;
														shellPosition.y = 0.6f;
														sRB.position = shellPosition;
														sRB.AddForce((projectile.forward * s.mySpeed), ForceMode.Impulse);
														break;
												}
											}
											// Shot audio plays only when the tower has a clip and
											// can_sfx allows it.
											if(tower.myShootAudio && GameManager.instance.can_sfx()) {
												tower.audio.clip = tower.myShootAudio;
												tower.audio.Play();
											}
											
											if(tower.mzBlast) {
												// The muzzle blast spawns when opt_visualfx is false
												// or the parsed fps is above fps_threshold.
												if(!GameManager.opt_visualfx || UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold) {
													UnityEngine.Object.Instantiate(tower.mzBlast, tower._myShootFrom.position, mT.rotation);
												}
											}
											tower._shots++;
										}
									}
								}
							}
						}
					}
				}
				
				// A player missile entry is dropped once its rigidbody or transform reads as
				// false.
				if(GameLogic.tmissileList.Count > 0) {
					for(int k = 0; k < GameLogic.tmissileList.Count; ++k) {
						this.tmissile = ((MissileLogic)(RuntimeServices.GetProperty(GameLogic.tmissileList[k], "tmLogic")));
						if(!this.tmissile.myRB || !this.tmissile.myT) {
							GameLogic.tmissileList.RemoveAt(k);
						} else {
							if(this.tmissile.myT) {
								eTag = "";
								// With a target, the missile aims straight at it. Without one, it
								// asks obtainNewTarget, and on failure keeps its current heading.
								if((bool)this.tmissile.myTarget) {
									// eTag is cleared for each missile and set only while it has
									// a target.
									eTag = this.tmissile.myTarget.tag;
									relativePos = this.tmissile.myTarget.position - this.tmissile.myT.position;
									rot = Quaternion.LookRotation(relativePos);
								} else if(!this.tmissile.obtainNewTarget())
									rot = Quaternion.LookRotation(this.tmissile.myT.forward);
								
								// The turn rate grows with speed: at speed 8 the lerp factor is
								// deltaTime times 2.
								this.tmissile.myT.rotation = Quaternion.Lerp(this.tmissile.myT.rotation, rot, Time.deltaTime * this.tmissile.mySpeed * 0.25f);
								
								if(this.tmissile.myRB) {
									// Velocity uses this frame's speed before the ramp. Speed then
									// rises 5 per second within 5 to 15, so a missile at 5 reaches
									// 15 after 2 seconds.
									this.tmissile.myRB.velocity = this.tmissile.myT.forward * this.tmissile.mySpeed;
									
									this.tmissile.mySpeed = Mathf.Clamp((this.tmissile.mySpeed + (Time.deltaTime * 5)), 5f, 15f);
									
									// Missiles chasing a bomber keep their height. Others ease
									// toward y 0.8.
									if(eTag != "bomber") {
										Vector3 missilePosition = this.tmissile.myRB.position;
										missilePosition.y = Mathf.Lerp(this.tmissile.myRB.position.y, 0.8f, Time.deltaTime * 5);
										this.tmissile.myRB.position = missilePosition;
									}
								}
							}
						}
					}
				}
				
				// Enemy missiles steer the same way but keep a fixed speed, and their height is
				// set to exactly 0.8 each frame. Turning is skipped when there is no rigidbody.
				if(GameLogic.emissileList.Count > 0) {
					for(int n = 0; n < GameLogic.emissileList.Count; ++n) {
						this.emissile = ((MissileLogicEnemy)(RuntimeServices.GetProperty(GameLogic.emissileList[n], "emLogic")));
						if(!this.emissile) {
							GameLogic.emissileList.RemoveAt(n);
						} else {
							if((bool)this.emissile.myTarget) {
								relativePos = this.emissile.myTarget.position - this.emissile.myT.position;
								rot = Quaternion.LookRotation(relativePos);
							} else if(!this.emissile.obtainNewTarget())
								rot = Quaternion.LookRotation(this.emissile.myT.forward);
							
							if(this.emissile.myRB) {
								this.emissile.myT.rotation = Quaternion.Lerp(this.emissile.myT.rotation, rot, Time.deltaTime * this.emissile.mySpeed * 0.25f);
								this.emissile.myRB.velocity = this.emissile.myT.forward * this.emissile.mySpeed;
								Vector3 missilePosition = this.emissile.myRB.position;
								missilePosition.y = 0.8f;
								this.emissile.myRB.position = missilePosition;
							}
						}
					}
				}				
			}
			
			// This loop sits outside the game-over, saving and pause check, so it also handles
			// enemies at game over. When paused, each enemy's rigidbody is put to sleep instead.
			if(GameLogic.enemyList.Count > 0) {
				for(int o = 0; o < GameLogic.enemyList.Count; ++o) {
					enemy = ((EnemyLogic)(RuntimeServices.GetProperty(GameLogic.enemyList[o], "eLogic")));
					if(!enemy) {
						GameLogic.enemyList.RemoveAt(o);
					} else if(!GameLogic.gamePause) {
						eRB = enemy.rigidbody;
						eT = enemy.transform;
						if(!GameLogic.gameOver) {
							// A global enemy freeze zeroes velocity on non-kinematic bodies and
							// skips all other enemy logic.
							if(GameLogic.enemyFreeze) {
								if(eRB && !eRB.isKinematic)
									eRB.velocity = Vector3.zero;
							} else if(enemy.myHealth > 0) {
								if(eT == GameLogic.mySelectedItem && !enemy.mySelection.active) {
									enemy.mySelection.active = true;
								} else if(eT != GameLogic.mySelectedItem && enemy.mySelection.active)
									enemy.mySelection.active = false;
								
								// The spike sinks 5 units per second until y reaches -0.5. It is
								// clamped there and fires one damage-1 bolt per lightning target
								// each time it can shoot.
								if(enemy._name == "Enemy Lightning Spike") {
									if(eT.position.y > 0.5f * -1) {
										Vector3 spikePosition = eT.position;
										spikePosition.y = eT.position.y - Time.deltaTime * 5;
										eT.position = spikePosition;
									} else {
										Vector3 spikePosition = eT.position;
										spikePosition.y = 0.5f * -1;
										eT.position = spikePosition;
										
										if(enemy.canShoot() && enemy.activeTargets()) {
											for(int p = 0; p < enemy.lightningTargets.Count; ++p) {
												projectile = ((Transform)(UnityEngine.Object.Instantiate(enemy.myProjectile, enemy.myShootFrom.position, enemy.myShootFrom.rotation)));
												projectile.name = enemy._name + "'s lightning";
												Lie = ((LightningLogicEnemy)(projectile.gameObject.GetComponent("LightningLogicEnemy")));
												Lie.myDamage = 1;
												Lie.myTarget = ((Transform)(enemy.lightningTargets[p]));
												Lie.myRadius = enemy._radius;
												Lie.myOwner = enemy;
											}
										}
									}
								} else if(enemy.target) {
									// The Enemy Radar turret spins at 50 degrees per second and
									// launches a bomber whenever it can shoot.
									if(enemy._name == "Enemy Radar") {
										enemy.myTurret.Rotate((Vector3.up * Time.deltaTime) * 50);
										if(enemy.canShoot())
											enemy.launchBomber();
									} else if(enemy._name == "Enemy Mech") {
		                                if (enemy.activeTarget() && enemy.canShoot()) {
		                                        projectile = ((Transform)(UnityEngine.Object.Instantiate(enemy.myProjectile, enemy.myShootFrom.position, enemy.myShootFrom.rotation)));
		                                        // Only a prefab named missileEnemy is registered in
		                                        // emissileList for steering. Other Mech projectiles
		                                        // fly as spawned.
		                                        if (enemy.myProjectile.name == "missileEnemy") {
		                                                MLe = ((MissileLogicEnemy)(projectile.GetComponent("MissileLogicEnemy")));
		                                                MLe.myTarget = enemy.myTarget;
		                                                projectile.name = "Enemy Missle";
		                                                Physics.IgnoreCollision(projectile.collider, eT.collider);

		                                                emissile missileItem = new emissile();
		                                                missileItem.emLogic = MLe;
		                                                GameLogic.emissileList.Add(missileItem);
		                                                missileItem = null;
		                                        }
		                                        if (enemy.mzBlast)
		                                                UnityEngine.Object.Instantiate(enemy.mzBlast, enemy.myShootFrom.position, enemy.myShootFrom.gameObject.transform.rotation);
		                                }
		                        } else {
										// Turreted enemies turn toward their target at a fixed
										// lerp factor of deltaTime times 4 and fire whenever they
										// can shoot. Unlike towers, there is no angle requirement.
										if(enemy.myTurret && enemy.activeTarget()) {
											relativePos = enemy.myTarget.position - enemy.myTurret.position;
											rot = Quaternion.LookRotation(relativePos);
											enemy.myTurret.rotation = Quaternion.Lerp(enemy.myTurret.rotation, rot, Time.deltaTime * 4);
											
											if(enemy.canShoot()) {
												projectile = ((Transform)(UnityEngine.Object.Instantiate(enemy.myProjectile, enemy.myShootFrom.position, enemy.myShootFrom.rotation)));
												projectile.name = "Enemy Projectile";
												if(((bool)projectile.collider))
													Physics.IgnoreCollision(projectile.collider, eT.collider);
												if(enemy._name == "Enemy Laser") {
													el = ((LaserLogicEnemy)(projectile.GetComponent(typeof(LaserLogicEnemy))));
													el.myTarget = enemy.myTarget;
													el.myShootFrom = enemy.myTurret;
												}
												
												// The mortar impulse scales with range: a target 10
												// units away gives an impulse of 6.5 forward.
												if(enemy._name == "Enemy Mortar")
													projectile.rigidbody.AddForce(projectile.forward * (Vector3.Distance(projectile.position, enemy.myTarget.position) * 0.65f), ForceMode.Impulse);
												
												if(enemy.mzBlast)
													UnityEngine.Object.Instantiate(enemy.mzBlast, enemy.myShootFrom.position, enemy.myTurret.rotation);
											}
										}
									}
									
									// Burn damage is applied every frame while the fire emitter
									// exists and burnDamage is positive, with no attacker.
									if(enemy.myFireEmitter && enemy.burnDamage > 0)
										enemy.StartCoroutine(enemy.ApplyDamage(enemy.burnDamage, null));
									
									
									// Speed scales with distance to the move target: under 1.5
									// gives 10%, under 2.5 gives 30%, over 5 gives 110%. Beyond 20
									// the target is dropped and base speed is kept. For example,
									// mySpeed 2 at distance 8 becomes 2.2.
									myTempSpeed = enemy.mySpeed;
									enemy.myDist = Vector3.Distance(eT.position, enemy.target.position);
									if(enemy.myDist < 1.5f)
										myTempSpeed = enemy.mySpeed * 0.1f;
									else if(enemy.myDist < 2.5f)
										myTempSpeed = enemy.mySpeed * 0.3f;
									else if(enemy.myDist > 20f)
										enemy.target = null;
									else if(enemy.myDist > 5f)
										myTempSpeed = enemy.mySpeed * 1.1f;
									
									// After the target is dropped, the enemy keeps its heading but
									// still moves forward.
									if(enemy.target) {
										
										relativePos = enemy.target.position - eT.position;
										rot = Quaternion.LookRotation(relativePos);
										eT.rotation = Quaternion.Lerp(eT.rotation, rot, Time.deltaTime * myTempSpeed);
									}
									// Enemies move along their facing at the scaled speed, held at
									// y 0.1.
									eRB.velocity = (eT.forward * myTempSpeed);
									Vector3 enemyPosition = eRB.position;
									enemyPosition.y = 0.1f;
									eRB.position = enemyPosition;
									
									// The health bar is turned toward a distant point on +z so
									// every bar faces the same way.
									enemy.myHealthBar.transform.LookAt(new Vector3(0,0,2000), transform.up);
								} else {
									// An enemy with no health loses its sprite, explodes and is
									// destroyed. Its list entry is removed once it reads as false.
									if(enemy.myHealthSprite != null)
										SM.RemoveSprite(enemy.myHealthSprite);
									UnityEngine.Object.Instantiate(enemy.myExplosion, eT.position, Quaternion.identity);
									UnityEngine.Object.Destroy(eT.gameObject);
								}
							}
						} else if(!GameManager.wanttoquit) {
							// At game over, unless quitting, every remaining enemy is exploded.
							// Those with a move target first call KillMe on their move logic.
							if(enemy.target)
								enemy.myMoveLogic.KillMe();
							if(enemy.myHealthSprite != null)
								SM.RemoveSprite(enemy.myHealthSprite);
							UnityEngine.Object.Instantiate(enemy.myExplosion, eT.position, Quaternion.identity);
							UnityEngine.Object.Destroy(eT.gameObject);
						}
					} else
						enemy.rigidbody.Sleep();
				}
			}
		}
	}

	/// <summary>
	/// Waits one second and then gathers every object tagged tower or map_element into
	/// GameLogic.tws. Destroy takes effect at the end of the frame, so the destroyed tower is gone
	/// from this search.
	/// </summary>
	public IEnumerator doTowerThing () {
		yield return new WaitForSeconds(1.0f);
		GameLogic.tws = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), GameObject.FindGameObjectsWithTag("tower"), GameObject.FindGameObjectsWithTag("map_element"));
	}
}
