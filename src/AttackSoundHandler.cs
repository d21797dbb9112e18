/*
 * Handles animation events for an enemy. The attack event plays an attack sound through
 * idleAudioSource and applies the enemy's attack, while the truck event shows damage particles on
 * the truck. Both events skip an enemy that is dying or zapped, and only the attack event also
 * stops while EnemyManager pauses bear movement.
 */
using UnityEngine;

public class AttackSoundHandler : MonoBehaviour {

    public AudioSource idleAudioSource;
    public EnemyCharacter myEnemyCharacter;

    private string[] sound_bear_attack = { "Sounds/Game/SndGame_truck_hit1", "Sounds/Game/SndGame_truck_hit1", "Sounds/Game/SndGame_truck_hit1" };


    public void OnAttackAnimation()
    {
        if (EnemyManager.instance.pauseBearMovement)
            return;

        if (!myEnemyCharacter.enemyObject.isDying && !myEnemyCharacter.enemyObject.thorZapped)
        {
            SoundManager.instance.PlaySoundFromResources(sound_bear_attack, idleAudioSource, true, 1.0f, true, true, 1.0f);

            //Enemy Damaging Properties
            myEnemyCharacter.enemyObject.AttackFromAnimEvent();
        }
    }


    void AttackTruckParticle()
    {
        if (!myEnemyCharacter.enemyObject.isDying && !myEnemyCharacter.enemyObject.thorZapped)
        {
            // Passes true when the enemy sits at a negative local x, so the particle side follows
            // the enemy's side.
            Truck.instance.PlayDamageParticles(myEnemyCharacter.transform.localPosition.x < 0);
        }
    }


    string Rnd(string[] arry)
    {
        return arry[Random.Range(0, arry.Length)];
    }


}
