/*
 * An extra bear stacked above another rider on a bike, dressed from the current outfit and tied to
 * the same Enemy, so hits on it count against that enemy. KnockOff tumbles it off, and ten seconds
 * later it is parked under the HatPool and its accessories go back.
 */
using UnityEngine;
using System.Collections;

public class EnemyExtraBikeBear : EnemyCharacter {
    private Vector3 offset = new Vector3(0, 0.7f, -0.25f);
    public void Activate(EnemyCharacter bottomBear) {
        PutOnOutfit();
        UpdateDamageState(Enemy.DamageState.HEALTHY);
        OnSpawn();

        // Takes the bottom bear's parent and sits 0.7 above and 0.25 behind it, with the same
        // rotation.
        myTransform.parent = bottomBear.transform.parent;
        myTransform.localPosition = bottomBear.transform.localPosition + offset;
        myTransform.localRotation = bottomBear.transform.localRotation;

        enemyObject = bottomBear.enemyObject;
        // Each collider's EnemyCollider is pointed at the shared enemy, so hits on this bear
        // damage it.
        foreach (Collider coll in myColliders) {
            coll.GetComponent<EnemyCollider>().enemyObject = enemyObject;
        }

        ResetBujian();

        // Blazingly fast hack to fix a poor bear's local scale.
        myTransform.localScale = Vector3.one;
    }

    public void Deactivate()
    {
        SetEnabled( false );
        myTransform.parent = HatPool.instance.transform;
        myTransform.localPosition = Vector3.zero;
    }

    public void KnockOff()
    {
        ApplyTumble();
        StartCoroutine( Cleanup() );
    }

    private IEnumerator Cleanup()
    {
        yield return new WaitForSeconds( 10f );
        Deactivate();
        ReturnHatToPool();
    }

    /// <summary>
    /// The empty override means the base Update's kill checks never run for this bear.
    /// </summary>
    protected override void Update() {
    }
}
