/// <summary>
/// Runs a shot that lasts until it hits something or its lifespan ends. On difficulty below 2,
/// Start makes it pass through each tower collider in GameLogic.tws, then destroys it after
/// myLifeSpan seconds; OnCollisionEnter may spawn an explosion, passes damage to a struck enemy and
/// destroys the shot.
/// </summary>
[System.Serializable]
public class ProjectileLogic : UnityEngine.MonoBehaviour
{
    public UnityEngine.Vector3 myTarget;

    public float mySpeed;

    public float myDamage;

    public float myLifeSpan;

    private float myLife;

    public TowerLogic myOwner;

    public UnityEngine.Transform myExplosion;

    private bool okToKill;

    public ProjectileLogic()
    {
        mySpeed = 10.0f;
        myDamage = 0.0f;
        myLifeSpan = 3.0f;
        myLife = 0.0f;
        okToKill = false;
    }

    public System.Collections.IEnumerator Start()
    {
        if (GameManager.gameDifficulty < 2)
        {
            for (int i = 0; i < GameLogic.tws.Length; i = i + 1)
            {
                if ((bool)GameLogic.tws[i] && (bool)GameLogic.tws[i].collider)
                {
                    UnityEngine.Physics.IgnoreCollision(GameLogic.tws[i].collider, collider);
                }
            }
        }
        yield return new UnityEngine.WaitForSeconds(myLifeSpan);
        // Marks expiry so any later collision callback does nothing.
        okToKill = true;
        UnityEngine.Object.Destroy(gameObject);
        yield return null;
    }

    public void OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (!okToKill)
        {
            if ((bool)myExplosion)
            {
                // The explosion is skipped only when visual effects are on and the parsed fps is
                // at or below the threshold; with a threshold of 30, an fps of "25" skips it.
                if (!GameManager.opt_visualfx || UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold)
                {
                    UnityEngine.Object.Instantiate(myExplosion, collision.contacts[0].point, UnityEngine.Quaternion.identity);
                }
            }
            if (collision.transform.tag == "enemy")
            {
                EnemyLogic enemyLogic = collision.gameObject.GetComponent("EnemyLogic") as EnemyLogic;
                if ((bool)enemyLogic)
                {
                    // The checked cast truncates damage, so 7.9 becomes 7, and throws if it
                    // exceeds the int range.
                    enemyLogic.StartCoroutine_Auto(enemyLogic.ApplyDamage(checked((int)myDamage), myOwner));
                }
            }
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public void Main()
    {
    }
}
