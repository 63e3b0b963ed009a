/// <summary>
/// Draws a two-point line from a shooting origin to a point two units above a target, then destroys
/// its object after myLifeSpan seconds; while it exists, losing either end destroys it at once.
/// </summary>
[System.Serializable]
public class NuclearLogic : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform myTarget;

    public UnityEngine.Vector3 myTposition;

    public UnityEngine.Transform myShootFrom;

    public float myLifeSpan;

    public UnityEngine.LineRenderer lr;

    public NuclearLogic()
    {
        myLifeSpan = 3.0f;
    }

    public System.Collections.IEnumerator Start()
    {
        // With no target, nothing is drawn and Start never destroys; FixedUpdate then removes the
        // object on its next step.
        if ((bool)myTarget)
        {
            myTposition = myTarget.position;
            myTposition.y = (myTposition.y + 2.0f);
            lr.SetVertexCount(2);
            lr.SetPosition(0, myShootFrom.position);
            lr.SetPosition(1, myTposition);
            yield return new UnityEngine.WaitForSeconds(myLifeSpan);
            UnityEngine.Object.Destroy(gameObject);
        }
        yield return null;
    }

    public void FixedUpdate()
    {
        if (!myTarget || !myShootFrom)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public void Main()
    {
    }
}
