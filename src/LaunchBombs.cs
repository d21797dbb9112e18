/*
 * Turns quick upward touch swipes into physics impulses on the grenade held ready. Touch positions
 * are scaled to a 640×960 reference frame. Each swipe is checked for start region, direction,
 * length and duration before it reaches Launch. Launch reports the throw to missions, spends any
 * consumable, pushes the grenade and lets go of it. The ReloadGrenade coroutine then asks
 * GrenadeManager for the next grenade, and SwitchWeapon, RemoveWeapon and Reset also hand grenades
 * back to GrenadeManager. Input stays off until Menu's unpause event fires, and the static
 * instance lives from Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Ixlalio.Analytics;
using Ixlalio.GameEngine;

public class LaunchBombs : MonoBehaviour
{
    /// <summary>
    /// Resource paths of toss sounds that SoundManager plays on each launch.
    /// </summary>
    public string[] tossSounds;
    /// <summary>
    /// Start of the latest touch in reference units, paired with startTouchTime. Every touch writes
    /// this same pair.
    /// </summary>
    private Vector2 touchStartPosition;
    private float startTouchTime;
    /// <summary>
    /// Screen-pixel to reference-frame multipliers set in Start. For example, a 1280×1920 screen
    /// gives 0.5 for both.
    /// </summary>
    private float heightResAdjustment;
    private float widthResAdjustment;
    private Ray ray;
    private RaycastHit[] hits;

    /// <summary>
    /// Swipe duration bounds in seconds. Only the maximum gates a throw, and the minimum only
    /// shapes the rejection message.
    /// </summary>
    private float minSwipeTime = 0.04f;
    private float maxSwipeTime = 0.8f;


    /// <summary>
    /// Only the unpause event sets this to true, so touches are ignored until the menu first
    /// unpauses.
    /// </summary>
    private bool inputEnabled = false;
    public Transform cameraMount;
    /// <summary>
    /// Grenade ready to throw. It is null from a launch until ReloadGrenade fills it, and during
    /// that time Launch does nothing.
    /// </summary>
    public Grenade currentGrenade;
    public static LaunchBombs instance;
    [HideInInspector]
    public bool hasThrownSomething = false;

    /// <summary>
    /// Bounds for the upward impulse. maxYForce also caps the magnitude of the X impulse.
    /// </summary>
    public static float maxYForce = 7f;
    public static float minYForce = 2.5f;

    private float tapAngleAdjFactor = 5f;
    private float tapDistAdjustFactor = 22f;

    private float timeOfLastTap = 0f;

    /// <summary>
    /// Region where an accepted swipe may start, plus its minimum length, all in reference units.
    /// </summary>
    private float swipeMinStartX = 200f;
    private float swipeMaxStartX = 1440f;
    private float swipeMaxStartY = 400f;
    private float minSwipeDistance = 100f;

    private int swipeCnt = 0;
    private int swipeErrCnt = 0;

    /// <summary>
    /// Halves the sideways part of a swipe before it is passed to Launch.
    /// </summary>
    private float angleDamper = 0.5f;
    private int leftright = 1;
    private float timeToReload = 0.7f;
    /// <summary>
    /// Delay in seconds before ReloadGrenade asks for a new grenade. Launch sets it and
    /// SwitchWeapon zeroes it.
    /// </summary>
    private float reloadTime = 0f;

    private float codedForResHeight = 960f;
    private float codedForResWidth = 640f;
    /// <summary>
    /// Converts the compressed swipe length, in reference units, into impulse units.
    /// </summary>
    private float throwPowerAdjustment = 0.02f;
    /// <summary>
    /// Smallest magnitude allowed for the X impulse.
    /// </summary>
    private float minXForce = 3.2f;


    /// <summary>
    /// When false, Update returns at once and no touch is read.
    /// </summary>
    public bool beCanLaunched = true;
    private float timeBetweenTaps = 0.2f;
    private string errString = string.Empty;

    private void Awake()
    {

        // Menu's pause events are reached through the type, so these handlers stay attached until
        // OnDestroy removes them.
        instance = this;
        Menu.OnPauseListener += this.PauseListener;
        Menu.OnUnPauseListener += this.UnPauseListener;
        InvokeRepeating("CheckGrenadeSize", 1f, 0.5f);// checks to make sure the current grenade is not zero size
        hasThrownSomething = false;
    }

    private void OnDestroy()
    {
        Menu.OnPauseListener -= this.PauseListener;
        Menu.OnUnPauseListener -= this.UnPauseListener;
        instance = null;
        currentGrenade = null;
    }

    private void PauseListener()
    {
        inputEnabled = false;
    }

    private void UnPauseListener()
    {
        inputEnabled = true;
    }

    private void Start()
    {

        // Screen size is read only here, so the scale factors keep the resolution present at
        // start.
        currentGrenade = GrenadeManager.instance.PrepNextGrenade();

        heightResAdjustment = codedForResHeight / Screen.height;
        widthResAdjustment = codedForResWidth / Screen.width;
    }

    public void Reset()
    {
        // Hands the held grenade back to GrenadeManager before taking the next one, so the
        // prepared grenade is not simply dropped.
        if (currentGrenade != null)
        {
            GrenadeManager.instance.CollectGrenade(currentGrenade);
        }
        currentGrenade = GrenadeManager.instance.PrepNextGrenade();

    }

    private void Update()
    {
        if (!beCanLaunched)
        {
            return;
        }
        if (inputEnabled == false)
            return;

        int touchCount = Input.touchCount;
        if (touchCount > 0)
        {
            // All touches share one start position and time, so with two fingers a later Began
            // replaces the earlier start.
            foreach (Touch t in Input.touches)
            {
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        // For example, a touch at (800, 300) on a 1280×1920 screen becomes (400,
                        // 150).
                        touchStartPosition = t.position;
                        touchStartPosition.x = touchStartPosition.x * widthResAdjustment;
                        touchStartPosition.y = touchStartPosition.y * heightResAdjustment;
                        startTouchTime = Time.time;
                        break;
                    case TouchPhase.Ended:
                        swipeCnt++;
                        Vector2 touchEnd = t.position;
                        touchEnd.x = touchEnd.x * widthResAdjustment;
                        touchEnd.y = touchEnd.y * heightResAdjustment;
                        Vector2 drag = touchEnd - touchStartPosition;
                        float directionMagnitude = drag.magnitude;
                        float swipeTime = Time.time - startTouchTime;
                        // A swipe is accepted if it starts inside the x band below y 400, ends
                        // higher than it starts, spans more than 100 units and lasts under 0.8 s.
                        // For example, going from (400, 150) to (430, 550) in 0.3 s gives a drag
                        // of (30, 400), a length of about 401, and a launch with (15, 400).
                        if (touchStartPosition.x > swipeMinStartX && touchStartPosition.x < swipeMaxStartX &&
                            touchStartPosition.y < swipeMaxStartY && touchStartPosition.y < touchEnd.y&&
                            directionMagnitude > minSwipeDistance &&  swipeTime < maxSwipeTime )
                        {
                            Vector2 throwVector = touchEnd - touchStartPosition;
                            throwVector.x *= angleDamper;
                            Launch(throwVector);
                        }
                        else if (directionMagnitude >= -minSwipeDistance)
                        {
                            // Records the failing swipe's number and reason. The checks run in
                            // order and each match overwrites errString, so the last true one
                            // wins, and the positions and time are appended to it.
                            swipeErrCnt = swipeCnt;
                            if (touchStartPosition.x <= swipeMinStartX) errString = "touch x to small, min startX = " + swipeMinStartX;
                            if (touchStartPosition.x >= swipeMaxStartX) errString = "touch x to big, max startX = " + swipeMaxStartX;
                            if (touchStartPosition.y >= touchEnd.y) errString = "swiped down";
                            if (swipeTime >= maxSwipeTime) errString = "swipe time >= max:" + maxSwipeTime;
                            if (swipeTime <= minSwipeTime) errString = "swipe time <= min:" + minSwipeTime;
                            errString = errString + "(touchS:" + touchStartPosition + ", touchE: " + touchEnd + ", swipeT: " + swipeTime + ")";
                        }
                        break;
                }
            }
        }

        checkGamepadState();
    }

    private void HandleQiangTap(Ray ray)
    {
        if (Time.time - timeOfLastTap < timeBetweenTaps)  // too soon, ignore this tap
        {
            return;
        }
        timeOfLastTap = Time.time;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            Grenade g = GrenadeManager.instance.PrepNextGrenade(GrenadeManager.GrenadeType.NinjaStar);

            g.SetRenderUnActive();
            g.collider.enabled = true;
            g.rigidbody.isKinematic = false;
            g.gameObject.transform.position = hit.collider.gameObject.transform.position;

        }
    }

    private void HandleTap(Ray ray, bool lookForBroomOnly = false)
    {
        if (Time.time - timeOfLastTap < timeBetweenTaps)  // too soon, ignore this tap
        {
            return;
        }
        timeOfLastTap = Time.time;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.gameObject.tag == "Enemy")
            {
                if (Hud.instance != null)	//slide
                    Hud.instance.HideLeftToolBox(true);
                return;
            }
        }
    }


    private void OnGUI_ignore()
    {
        Debug.Log("Swipe Invalid #" + swipeErrCnt + ": " + errString);
    }

    public void EnsureGrenadeIsReloaded(Grenade g)
    {
    }

    /// <summary>
    /// Waits reloadTime, then asks GrenadeManager once per frame until it returns a grenade.
    /// </summary>
    public IEnumerator ReloadGrenade()
    {
        yield return new WaitForSeconds(reloadTime);

        while (currentGrenade == null)
        {
            currentGrenade = GrenadeManager.instance.PrepNextGrenade();
            // NOTE if we're stuck in this while loop, that means the GrenadeManager didn't give us a new grenade. Maybe we pooled the wrong number of grenade types
            if (currentGrenade == null)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // After one more frame the grenade's scale is set to one. If something nulled
        // currentGrenade during that wait, the coroutine starts over.
        yield return new WaitForEndOfFrame();
        if (currentGrenade != null)
        {
            currentGrenade.transform.localScale = Vector3.one;
        }
        else
        {
            StartCoroutine("ReloadGrenade");
        }
    }

    public void SwitchWeapon()
    {
        // ReloadGrenade is always started by its string name, so it can be stopped by that name
        // here. The held grenade is returned and the reload then runs with no delay.
        StopCoroutine("ReloadGrenade");
        if (currentGrenade != null)
        {
            GrenadeManager.instance.CollectGrenade(currentGrenade);
        }
        currentGrenade = null;
        reloadTime = 0;
        StartCoroutine("ReloadGrenade");
    }

    public void RemoveWeapon()
    {
        // Hands back the held grenade without starting a reload. Launch then does nothing until
        // Reset, SwitchWeapon or a reload already running supplies one.
        GrenadeManager.instance.CollectGrenade(currentGrenade);
        currentGrenade = null;
    }

    private void Launch(Vector3 targetPoint)
    {
        float xDelta = targetPoint.x - transform.position.x;
        float zDelta = targetPoint.z - transform.position.z;

        float xzRatio = xDelta / zDelta;
        float angleToWall = Mathf.Atan(xzRatio) * Mathf.Rad2Deg;
        float tapDist = Vector3.Distance(targetPoint, transform.position);
        float xV = (90 - Mathf.Abs(angleToWall)) * tapAngleAdjFactor * (angleToWall < 0 ? 1 : -1);
        Launch(new Vector2(xV, tapDist * tapDistAdjustFactor));
    }

    private void Launch(Vector2 throwVector)
    {

        // Nothing is thrown without a grenade in hand or while either selection dialog is open.
        if (currentGrenade == null ||
            WeaponSelectDialog.Instance.gameObject.activeSelf || (PowerSelectDialog.Instance.gameObject.activeSelf))
        {
            return;
        }
        hasThrownSomething = true;
        // BroadcastMessage reaches every component on MissionManager's object and its children,
        // and components without OnItemUsed are skipped.
        ItemUsedMission.ItemUsed data = new ItemUsedMission.ItemUsed();
		data.Amount = 1;
        data.Type = currentGrenade.weaponType;
        MissionManager.Singleton.BroadcastMessage("OnItemUsed", data, SendMessageOptions.DontRequireReceiver);

        if (currentGrenade.Trail)
        {
            currentGrenade.Trail.ActivateAndPlay();
        }

        bool falconsWingsDidBreak = false;

        // Consumable weapons spend one unit per throw. The wings count as broken if the returned
        // count is zero or less, or if none were left to spend.
        if (currentGrenade.consumableType != InventoryManager.ComsumableType.None)
        {
            if (InventoryManager.GetConsumableCount(currentGrenade.consumableType) > 0)
            {
                int itemCnt = InventoryManager.instance.AddItemCount(currentGrenade.consumableType, -1, InventoryManager.TransactionType.EarnedLevel, 0, string.Empty); // if hit Falcon wings
                falconsWingsDidBreak = (itemCnt <= 0);
            }
            else
            {
                falconsWingsDidBreak = true;		// we're throwing a special weapon, usually with the falcon wings upgrade
            }
        }

        if (Hud.instance != null)
        {
            Hud.instance.HideAllToolboxes();
        }

        timeToReload = currentGrenade.UpgradedReloadTime;
        leftright *= -1;
        // Compresses swipe length so that y becomes 100^0.25 × y^0.75. A y of 100 stays 100 and
        // 400 becomes about 282.8. Accepted swipes always have a positive y, so the fractional
        // power is defined.
        throwVector.y *= Mathf.Pow(minSwipeDistance / throwVector.y, 0.25f);

        Vector2 throwFactor = throwVector * throwPowerAdjustment;

        SoundManager.instance.PlaySoundFromResources(tossSounds, true, 1f, true);

        // Forward swipe length drives both the negated X impulse (magnitude 3.2 to 7) and the Y
        // impulse (2.5 to 7), while the sideways swipe goes to Z. For example, (15, 282.8) × 0.02
        // = (0.3, 5.657) gives (−5.657, 5.657, 0.3).
        float throwXF = Mathf.Clamp(-throwFactor.y, -maxYForce, -minXForce);
        float throwYF = Mathf.Clamp(throwFactor.y, minYForce, maxYForce);
        float throwUpF = throwFactor.x;
        // For these five types X triples, Y halves, and Z becomes 1.4 × |Z|^1.5 with its sign
        // kept, so the example becomes about (−16.97, 2.83, 0.23).
        if (currentGrenade.weaponType == GrenadeManager.GrenadeType.DefaultBaseball ||
            currentGrenade.weaponType == GrenadeManager.GrenadeType.FlameBale ||
            currentGrenade.weaponType == GrenadeManager.GrenadeType.Basketball ||
            currentGrenade.weaponType == GrenadeManager.GrenadeType.NinjaStar ||
            currentGrenade.weaponType == GrenadeManager.GrenadeType.Darts)
        {
            throwXF *= 3f;
            throwYF *= 0.5f;

            if (throwUpF < 0)
            {
                throwUpF = Mathf.Pow(-throwUpF, 1.5f) * (-1.4f);
            }
            else
            {
                throwUpF = Mathf.Pow(throwUpF, 1.5f) * 1.4f;
            }
        }


        // Physics and the collider are switched on before the impulse, because AddForce does not
        // move a kinematic body.
        currentGrenade.collider.enabled = true;
        currentGrenade.rigidbody.isKinematic = false;
        currentGrenade.rigidbody.AddForce(throwXF, throwYF, throwUpF, ForceMode.Impulse);
        currentGrenade.AddTorque();

        currentGrenade.LaunchedWithYForce(throwYF);

        if (falconsWingsDidBreak)
        {
            Hud.instance.ShowBuyMoreButton(currentGrenade.weaponType);
        }

        currentGrenade = null;	// hand over control

        if (falconsWingsDidBreak)				// must always have a grenade ready when falcon wings break
        {
            GrenadeManager.instance.SwitchToDefault(false);
        }
        else
        {
            if (CoinGoblin.activeInstance != null && CoinGoblin.activeInstance.isActive)
            {
                reloadTime = 0.1f;
            }
            else
            {
                reloadTime = 0.1f;
            }
            // Started by string name so that SwitchWeapon can stop it.
            StartCoroutine("ReloadGrenade");
        }
    }

    /// <summary>
    /// Sets a held grenade back to full size if its x scale has dropped below 0.1. It runs on the
    /// repeating timer that Awake sets up.
    /// </summary>
    void CheckGrenadeSize()
    {
        if (currentGrenade != null)
        {
            if (currentGrenade.transform.localScale.x < 0.1f)
            {
                Debug.LogError("Grenade size was zero, resetting to 1");
                currentGrenade.transform.localScale = Vector3.one;
            }
        }
    }


    void checkGamepadState()
    {


    }



}
