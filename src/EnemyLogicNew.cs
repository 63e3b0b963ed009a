/*
 * Declares an empty component whose only member is a Main method with no body.
 */
using UnityEngine;

public class EnemyLogicNew : MonoBehaviour {
	
	public void Main () {
	
	}
}
