/*
 * Projectile that expires myLifeSpan seconds after Start. On its first collision it spawns an
 * optional explosion, starts fighter damage on any EnemyLogic it hit and destroys itself.
 */
using UnityEngine;

[System.Serializable] public class FighterBulletLogic : MonoBehaviour
{
	public Vector3 myTarget;
	public float mySpeed;
	public int myDamage;
	public float myLifeSpan;
	private float myLife;
	
	public Transform myExplosion;
	
	public FighterBulletLogic()
	{
		mySpeed = 10f;
		myDamage = 100;
		myLifeSpan = 3f;
		myLife = 0f;
	}
	
	public void  Start (){
		Destroy(gameObject, myLifeSpan);	
	}
	
	public void  OnCollisionEnter ( Collision collision  ){
		if(myExplosion) Instantiate(myExplosion, transform.position, Quaternion.identity);
		EnemyLogic  enemy  =  (EnemyLogic)collision.gameObject.GetComponent("EnemyLogic");
		// Fighter damage is applied only when the hit object carries an EnemyLogic.
		if(enemy) enemy.StartCoroutine_Auto(enemy.ApplyDamageFromFighter(myDamage));
		Destroy(gameObject);	
	}
}
