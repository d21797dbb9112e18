using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Ixlalio.Analytics;
using Ixlalio.Util;

public class MalletManagerFix : MonoBehaviour
{
    public iTween.EaseType rotateEaseType = iTween.EaseType.easeInOutCubic;

    public static MalletManagerFix instance;
    /// <summary>
    /// Added to the enemy coin spawn point to place the mallet head above the enemy.
    /// </summary>
    private Vector3 topOfEnemyOffset = new Vector3(1.6f, -0.5f, 0.42f);

    private float swingUpTime = 0.2f;
    private float swingDownTime;

    public Mallet smallMalletPrefab, bigMalletPrefab;
    private Hashtable propRotate;

    private int numOfMalletsToSpawn = 4;
    private List<Mallet> malletsAvail = new List<Mallet>();
    private List<Mallet> malletsUsed = new List<Mallet>();
    public Mallet.MalletType currMalletType = Mallet.MalletType.Default;
    private bool usingSpecial = false;
	public float CritChance = 0.06666667f;
    /// <summary>
    /// Stops a second swing at an enemy already being hit; entries are removed when each damage or
    /// zap routine ends.
    /// </summary>
    private List<Enemy> enemiesBeingHit = new List<Enemy>();    // we don't want to swing MJolnir at the enemy more than once

    private void Awake()
    {
        instance = this;
        propRotate = iTween.Hash("easetype", rotateEaseType);
        propRotate["islocal"] = true;

        // Four of each type are created as children; LoadMalletsForType later finds them again
        // through GetComponentsInChildren.
        for (int i = 0; i < numOfMalletsToSpawn; i++) {
            Mallet m1 = Instantiate(smallMalletPrefab, Vector3.zero, Quaternion.identity) as Mallet;
            Mallet m2 = Instantiate(bigMalletPrefab, Vector3.zero, Quaternion.identity) as Mallet;
            m1.transform.parent = transform;
            m2.transform.parent = transform;
        }
        // Big mallets swing down in 0.45 s and default ones in 0.25 s; LoadMalletsForType repeats
        // this choice.
        swingDownTime = 0.45f;
        if(currMalletType == Mallet.MalletType.Default)
        {
            swingDownTime = 0.25f;
        }
    }

    private void Start()
    {
        UseDefaultMallet();
    }

    private void LoadMalletsForType(Mallet.MalletType type)
    {
        this.currMalletType = type;

        // Mallets still swinging from the old type are dropped from the lists; PutBackInPool
        // rejects them because their type no longer matches.
        malletsAvail.Clear();
        malletsUsed.Clear();

        Mallet[] mallets = GetComponentsInChildren<Mallet>();
        foreach (Mallet mallet in mallets)
        {
            if (mallet.myType == type)
            {
                malletsAvail.Add(mallet);
            }
        }

        swingDownTime = 0.45f;
        if (currMalletType == Mallet.MalletType.Default)
        {
            swingDownTime = 0.25f;
        }

        PowerupActive.Refresh();
    }

    public bool UseSpecialMallet()
    {
        // Special mode needs at least one mallet item in stock.
        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Mallets) <= 0)
            return false;
        usingSpecial = true;
        LoadMalletsForType(Mallet.MalletType.Big);
        return true;
    }

    public void UseDefaultMallet()
    {
        usingSpecial = false;
        LoadMalletsForType(Mallet.MalletType.Default);
    }

    public static void Reset()
    {
        if (instance != null)
        {
            instance.UseDefaultMallet();
            instance.enemiesBeingHit.Clear();
        }
    }

    public void SwingMallet(bool left)
    {
        if (Time.timeScale == 0f)
        {
            return;
        }
        // Falls back to the center enemy when the requested side is empty.
        if (left && EnemyManager.instance.leftBear != null)
        {
            SwingMalletOnBear(EnemyManager.instance.leftBear);
        }
        else if (!left && EnemyManager.instance.rightBear != null)
        {
            SwingMalletOnBear(EnemyManager.instance.rightBear);
        }
        else if (EnemyManager.instance.centerBear != null)
        {
            SwingMalletOnBear(EnemyManager.instance.centerBear);
        }
    }

    // When we tap on an enemy (collider)
    public bool SwingMallet(GameObject enemyObj)
    {
        EnemyCollider bear = enemyObj.GetComponent<EnemyCollider>();

        // Only enemies that reached the truck and are not dying can be hit.
        if (bear != null && bear.enemyObject.reachedTruck && !bear.enemyObject.isDying)
        {
            // A swing handles the tap, so the other toolboxes leave it alone.
            return SwingMalletOnBear(bear.enemyObject);
        }
        else if (bear == null)
        {	// we didn't hit an enemy object
            return false; 	// let the other toolboxes know that we didn't handle it
        }

        // An enemy that cannot be hit yet leaves the tap to the other toolboxes.
        return false;
    }

    /// GENERIC: Regular tap
    /// Finds the enemy and swings tool of choice (at enemy)
    /// * returns whether it was able to swing
    public bool SwingMalletOnBear(Enemy enemyObject)
    {
        if (enemyObject.reachedTruck && !enemyObject.isDying && !enemyObject.isZapped)
        {
            // Returns true because this enemy is already being handled.
            if (enemiesBeingHit.Contains(enemyObject))
            {	// if already dealing with this enemy, skip
                return true;
            }
            else
            {
                enemiesBeingHit.Add(enemyObject);
            }

            // Each special hit uses one item; when stock runs out it drops back to default and
            // does normal damage.
            if (usingSpecial && InventoryManager.instance.GetItemCount(InventoryManager.ComsumableType.Mallets) > 0)
            {
                if (!enemyObject.isDying)
                {
                    StartCoroutine(ThorZap(enemyObject));
                    InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Mallets, -1, InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
                }
            }
            else
            {
                if (usingSpecial)
                {
                    UseDefaultMallet();
                }
                StartCoroutine(TackNormalDamageForEnemy(enemyObject));

            }

            // Damage is applied even when no mallet object is free; only the visual is skipped.
            if (malletsAvail.Count > 0)
            {
                Mallet m = malletsAvail[0];
                m.TurnOn();
                malletsAvail.Remove(m);
                malletsUsed.Add(m);
                m.SwingMallet(enemyObject.coinSpawn.position + topOfEnemyOffset, swingDownTime, swingUpTime);
            }
            else
            {
                Debug.LogWarning("No mallet object available, just applying dmg");
            }
            return true;
        }
        return false;
    }

    IEnumerator TackNormalDamageForEnemy(Enemy enemy, bool instaKill=false)
    {
		float rand = UnityEngine.Random.Range(0f, 1f);
		// Roughly a 1 in 15 chance of a critical insta-kill.
		if (rand <= CritChance) {
			instaKill = true;
            Hud.instance.ShowCriticalPopup(enemy.transform.position + Vector3.up * 2);
        }


        if (!instaKill)
        {
            // Normal hits free the enemy at once, so quick taps can stack hits; criticals keep it
            // locked until damage lands.
            enemiesBeingHit.Remove(enemy);	// if not an instaKill, we're done dealing with this enemy
        }

        enemy.hitsSoFar++;
        yield return new WaitForSeconds(swingDownTime);
        enemy.PlayTruckHitAnimation();
        yield return new WaitForSeconds(.3f);

        int damagePerSwing = 1;
        // The hit that reaches hitsToKillBear deals 100 damage, enough to kill.
        if (instaKill || (enemy.hitsSoFar >= (int)GameParameters.hitsToKillBear))
        {    // if it's their last hit, make it deadly
            damagePerSwing = 100;
        }

        // Criticals give the maximum coins and normal kills give 1.
        enemy.ApplySimpleDamage(GrenadeManager.GrenadeType.None, damagePerSwing, true, instaKill ? Enemy.instance.maxCoins : 1);  // hit the enemy
        EnemyManager.instance.hasMalletedBear = true;

        if (instaKill)
        {
            enemiesBeingHit.Remove(enemy);	// if it was an instaKill, we're done dealing with this enemy
        }

    }

    public void PutBackInPool(Mallet mallet)
    {
        // Mallets of another type are not returned, which stops a type switch mixing pools.
        if (!malletsAvail.Contains(mallet) && currMalletType == mallet.myType)
            malletsAvail.Add(mallet);
        if (malletsUsed.Contains(mallet))
            malletsUsed.Remove(mallet);
    }

    /// GENERIC: Special Tap
    /// Thor Zap's the enemy defeated
    private IEnumerator ThorZap(Enemy enemy)
    {
        enemy.thorZapped = true;
        yield return new WaitForSeconds(swingDownTime / 2f);

        // damages the bear
        ElectricFence.instance.ThorZapBear(enemy);
        // Counts as a kill with the mallet for OnDestroyedWith missions.
        MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", GrenadeManager.GrenadeType.Mallet, SendMessageOptions.DontRequireReceiver);
        EnemyManager.instance.hasMalletedBear = true;
        enemiesBeingHit.Remove(enemy);	// we already dealt with the enemy, so remove him so we don't keep killing it over and over
    }
}
