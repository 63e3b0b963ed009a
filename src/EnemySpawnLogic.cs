/*
 * Spawns enemies from FixedUpdate as pairs: a waypoint-walking marker created at once, and the
 * enemy prefab created 1.2 seconds later, linked to that marker. Start copies wave timing and
 * count settings from the game logic object. Spawning halts while the game is paused or enemies
 * are frozen, and game over destroys the spawner. When its count is used up, the spawner lowers
 * the shared spawner count and destroys itself.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class EnemySpawnLogic : MonoBehaviour {
	public GameLogic GameLogic;
	public GameObject enemyFollow;
	
	public GameObject spawnZap;
	
	private GameObject itemToSpawn;
	private int enemyWave = 0;
	private Quaternion lookdir;
	/// <summary>
	/// SpawnEnemy decrements this first, so calls that leave it at 9 down to 0 spawn ten enemies.
	/// The call that reaches -1 spawns nothing, and FixedUpdate then retires the spawner.
	/// </summary>
	private int enemyCounter = 10;
	
	private int waveNum = 0;
	private float nextEnemyCounter = 0.0f, nextEnemyTime = 0f;
	private int mySpawnNumber = 0, radarSpawnNum = 0, mortarSpawnNum = 0, megaSpawnNum = 0;
	private float enemySpeedMulti = 0.05f;
	
	public bool myLeft = false;
	
	
	private GameObject enemyG, enemyF;
	private EnemyMoveLogic EML;
	private EnemyLogic EL;
	
	public void Start () {
		GameLogic = (GameLogic)GameObject.Find("_GameLogic").GetComponent("GameLogic");
		myLeft = GameLogic.spawnLeft;
		
		spawnZap.active = false;
		
		waveNum = GameLogic.waveNum;
		nextEnemyCounter = GameLogic.nextEnemyCounter;
		nextEnemyTime = GameLogic.nextEnemyTime;
		mySpawnNumber = GameLogic.numEnemySpawners;
		
		if(GameManager.gameDifficulty==0){
			enemySpeedMulti = 0.03f;
		}else if(GameManager.gameDifficulty==1){
			enemySpeedMulti = 0.04f;
		}else if(GameManager.gameDifficulty==2){
			enemySpeedMulti = 0.05f;
		}
		
		// Indexing needs at least two waypoints. With exactly two, the facing falls back to
		// identity.
		Vector3 wp1 = (Vector3)GameLogic.wayPoints[1]-(Vector3)GameLogic.wayPoints[0];
		
		if(GameLogic.wayPoints.Count>2)lookdir = Quaternion.LookRotation(wp1); else lookdir = Quaternion.identity;
	}
	
	
	public void FixedUpdate(){

		if(!GameLogic.gamePause){
				if(!GameLogic.gameOver){
					if(!GameLogic.enemyFreeze){
					if(enemyCounter >= 0){
						nextEnemyCounter -= Time.deltaTime;
						if(nextEnemyCounter < 0.0f){
							nextEnemyCounter = nextEnemyTime;
							StartCoroutine(SpawnEnemy());
							if(name == "Spawn_" + GameLogic.waveNum)GameLogic.enemyNumCountdown = enemyCounter;
						}
					}else{
						GameLogic.numEnemySpawners -= 1;
						Destroy(gameObject);
					}
					}
				}else{
					if(!GameManager.wanttoquit)Destroy(gameObject);
				}
		}
	}
	
	 
	public System.Collections.IEnumerator SpawnEnemy (){
		enemyCounter -= 1;
		
		if(enemyCounter >= 0){
		
			// The tier comes from a roll of 0–44, plus 5 or 10 on harder difficulties and the wave
			// number, bucketed in steps of 30. For example, difficulty 1, wave 70 and roll 20 give
			// 95, which picks prefab 3.
			int rand = Random.Range(0,45);
			int rand2 = 8;
			
			if(GameManager.gameDifficulty==1){
				rand+=5;
				rand2 = 6;
			}else if(GameManager.gameDifficulty==2){
				rand+=10;
				rand2 = 4;
			}
			
			rand += waveNum;
			if(rand > 150){
				itemToSpawn = GameLogic.enemyObjects[7];
			}else if(rand > 120){
				itemToSpawn = GameLogic.enemyObjects[4];
			}else if(rand > 90){
				itemToSpawn = GameLogic.enemyObjects[3];
			}else if(rand > 60){
				itemToSpawn = GameLogic.enemyObjects[2];
			}else if(rand > 30){
				itemToSpawn = GameLogic.enemyObjects[1];
			}else{
				itemToSpawn = GameLogic.enemyObjects[0];
			}
			
			if(GameManager.gameType == 4){
				if(itemToSpawn == GameLogic.enemyObjects[0])itemToSpawn = GameLogic.enemyObjects[2]; else if(itemToSpawn == GameLogic.enemyObjects[1])itemToSpawn = GameLogic.enemyObjects[3]; //no critters
			}
			
			// Each special prefab replaces the tier pick at most once per spawner past its wave
			// threshold. A 0–9 roll must exceed rand2, a 10%, 30% or 50% chance by difficulty, and
			// later checks override earlier ones.
			if(waveNum > 75 && radarSpawnNum < 1 && Random.Range(0,10) > rand2){
				itemToSpawn = GameLogic.enemyObjects[5];
				radarSpawnNum += 1;
			}
			
			if(waveNum > 90 && mortarSpawnNum < 1 && Random.Range(0,10) > rand2){
				itemToSpawn = GameLogic.enemyObjects[6];
				mortarSpawnNum += 1;
			}
			
			if(waveNum > 130 && megaSpawnNum < 1 && Random.Range(0,10) > rand2){
				itemToSpawn = GameLogic.enemyObjects[8];
				megaSpawnNum += 1;
			}
			
			
			enemyF = (GameObject)Instantiate(enemyFollow, transform.position, Quaternion.identity);
			enemyF.transform.name = "EnemyFollow - " + waveNum + ":" + enemyCounter;
			EML = (EnemyMoveLogic)enemyF.GetComponent("EnemyMoveLogic");
			EML.myLeft = myLeft;
			// Speed grows with the wave number, capped at wave 250. For example, a multiplier of
			// 0.05 at wave 100 adds 5.
			if(waveNum < 251)EML.mySpeed = EML.mySpeed+enemySpeedMulti*waveNum; else EML.mySpeed = EML.mySpeed+enemySpeedMulti*250;
			
			yield return new WaitForSeconds(1.0f);
			
			spawnZap.active = true;
			
			if(GameManager.instance.can_sfx())audio.Play();
					
			yield return new WaitForSeconds(0.2f);
			
			enemyG = (GameObject)Instantiate(itemToSpawn, transform.position, lookdir);
			enemyG.transform.name = itemToSpawn.name + " - " + waveNum + ":" + enemyCounter;
			EL = (EnemyLogic)enemyG.GetComponent("EnemyLogic");
			
			
			var e = new enemy();
			e.eLogic = EL;
			GameLogic.enemyList.Add(e);
			e = null;
			
			// The enemy steers toward the marker, and the marker stalls whenever the enemy is over
			// 5 units away.
			EL.target = enemyF.transform;
			EML.myFollower = enemyG.transform;
			EL.myHealthMultiplier = GameLogic.enemyArmourMultiplier;
			
			EL._myValue = waveNum;
			
			spawnZap.active = false;
		}
	}
	
	public void Main () {
	}
}
