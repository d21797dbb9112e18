/*
 * Bends the road visually by writing _XBend and _YBend values into a shared set of materials,
 * alternating random corners and hills with pauses. Once the ResetBend timer sets canBend, Update
 * picks a bend type and checks it against the bending allowed by the last road tile. It then runs
 * a coroutine that eases the bend value out and back again. Static fields such as type, sign,
 * cStr, action and isBending expose the current state to other code and gate the next bend.
 * ForceHill interrupts this cycle to run a hill bend at once, and on devices named in the
 * NeedSurfaceShader setting, material shaders are swapped.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurningManager : MonoBehaviour {

	public Material[] BendMaterials;
	public Material[] ExtraOffsetHill;

	// Collections
	private List<Material> BendList;
	private List<Material> OffsetList;
	/// <summary>
	/// Raised when a corner starts and when it ends, with the direction (1 or -1) passed as sender
	/// and null arguments; hill-only types 2 and 3 raise neither event.
	/// </summary>
	public static event GenericDelegate OnStartCurve;
	public static event GenericDelegate OnEndCurve;
	public enum CurrentAction { Straight, Turn, Hill, TurnAndHill };

	// Timer
	private bool canBend;

	// Static values
	public static int type;

	// Seutp values
	public Vector2 ResetInterval;
	/// <summary>
	/// These Vector2 settings are min (x) to max (y) ranges for Random.Range: CornerInterval is how
	/// long a bend holds at full strength, and ResetInterval is the extra wait before the next
	/// pick.
	/// </summary>
	public Vector2 CornerInterval;
	public Vector2 CornerStrength;
	public Vector2 HillHeight;
	// NEW: extra offset for hill
	public float extraOffset;
	/// <summary>
	/// Added to the hill bend of OffsetList materials when sign is not 1.
	/// </summary>
	public float extraOffsetDowngill;

	// Static bent
	public static bool isBending;
	public static float extraBendYield;
	/// <summary>
	/// Current strength of the running corner or hill coroutine, moved each frame toward its target
	/// and then back to zero.
	/// </summary>
	public static float cStr;
	public static CurrentAction action;
	/// <summary>
	/// Set to 0 or 1 by Update; DoExtraHillOffset reads it to choose between the two hill offsets.
	/// </summary>
	public static float sign;
	/// <summary>
	/// While this is true, Update starts no new bend; ForceHill clears it.
	/// </summary>
	public static bool isWaitingToForceHill;

	public static Shader teddyShader;

	/// <summary>
	/// Copies the inspector arrays into lists so AddBendyMat and RemoveBendyMat can change the set
	/// without touching the arrays; teddyShader starts as the DOF shader.
	/// </summary>
	private void Awake ()
	{
		// Init BendList
		BendList = new List<Material>();
		foreach (Material mat in BendMaterials) {
			BendList.Add(mat);
		}

		// Init OffsetList
		OffsetList = new List<Material>();
		foreach (Material mat in ExtraOffsetHill) {
			OffsetList.Add(mat);
		}
		teddyShader = Shader.Find("Mobile/Unlit Lightmaped DOF");
	}

	/// <summary>
	/// Adds the material to both the bend and the hill-offset lists at most once, then runs the
	/// device check so a new material gets the swapped shader on listed devices.
	/// </summary>
	public void AddBendyMat (Material mat)
	{
		if (!BendList.Contains(mat))
			BendList.Add(mat);
		if (!OffsetList.Contains(mat))
			OffsetList.Add(mat);

		UpdateShader(mat);
	}

	public void RemoveBendyMat (Material mat)
	{
		if (BendList.Contains(mat))
			BendList.Remove(mat);
		if (OffsetList.Contains(mat))
			OffsetList.Remove(mat);
	}

	private void OnDestroy ()
	{
	}

	/// <summary>
	/// Compares the lower-cased device model against each lower-cased entry of the
	/// NeedSurfaceShader list; for example, model "ABC-123" matches entry "abc". With a null
	/// material every BendMaterials entry is switched, otherwise only the given one, and each
	/// matching entry repeats the switch.
	/// </summary>
	void UpdateShader (Material mat = null)
	{
		List<string> blacklist = FetchSettings.GetInstance.GetListSetting(new List<string>(), "NeedSurfaceShader");

		foreach (string phone in blacklist)
		{
			if (SystemInfo.deviceModel != null && SystemInfo.deviceModel.ToLower().Contains(phone.ToLower()))
			{
				Debug.Log("Detected GPU blacklist device, revert to Surface Shader");
				UseSurfaceShader(mat);
			}
		}
	}
	
	/// <summary>
	/// Returns teddyShader, and every BendMaterials entry using the Android shader, to the DOF
	/// shader; it reads the TurningManager on the object named Truck, which need not be this one.
	/// </summary>
	void UseFragmentShader ()
	{
		GameObject go = GameObject.Find("Truck");
		TurningManager tm = go.GetComponent<TurningManager>();

		Shader originalShader = Shader.Find("Mobile/Unlit Lightmaped DOF");
		Shader fragmentShader = Shader.Find("Mobile/Unlit Lightmaped Android");

		teddyShader = originalShader;

		for (int i = 0; i < tm.BendMaterials.Length; i++)
		{
			if (tm.BendMaterials[i].shader == fragmentShader)
				tm.BendMaterials[i].shader = originalShader;
		}
	}

	/// <summary>
	/// Arrays come from the TurningManager on the object named Truck; a material passed in is
	/// switched to the Android shader whatever its current shader is.
	/// </summary>
	void UseSurfaceShader (Material mat = null)
	{
		GameObject go = GameObject.Find("Truck");
		TurningManager tm = go.GetComponent<TurningManager>();

		Shader originalShader = Shader.Find("Mobile/Unlit Lightmaped DOF");
		Shader fragmentShader = Shader.Find("Mobile/Unlit Lightmaped Android");

		if (mat == null)
		{
			teddyShader = fragmentShader;
			
			for (int i = 0; i < tm.BendMaterials.Length; i++)
			{
				if (tm.BendMaterials[i].shader == originalShader)
					tm.BendMaterials[i].shader = fragmentShader;
			}
		}
		else
		{
			mat.shader = fragmentShader;
		}
	}

	// Use this for initialization
	void Start () {
		// Set no bending
		SetMatBend(0);

		// Type 4 makes SetMatBend clear both axes, whatever type was left in the static from
		// before; the first random bend is then held off for 15 seconds.
		type = 4; SetMatBend(0);
		StartCoroutine(ResetBend(15f));

		UpdateShader();
	}

	// Update is called once per frame
	void Update () {
		// Runs once per ResetBend timeout, because canBend is cleared below; isBending stops a new
		// pick while a bend coroutine is still easing back.
		if (canBend && !isBending && !isWaitingToForceHill) {
			// Generate next
			type = GetBendType();
			float str;
			if (type == 1) {
				str = UnityEngine.Random.Range(CornerStrength.x, CornerStrength.y);
			}
			else {
				str = UnityEngine.Random.Range(HillHeight.x, HillHeight.y);
			}
			float iTime = UnityEngine.Random.Range(CornerInterval.x, CornerInterval.y);
			float rTime = UnityEngine.Random.Range(ResetInterval.x, ResetInterval.y);
			// Integer Range excludes its upper bound, so sign is 0 or 1: 1 bends left with a
			// positive strength, and 0 bends right with the strength negated.
			sign = UnityEngine.Random.Range(0, 2);
			// When the tile rejects the type, no bend runs but the reset timer still starts. Under
			// ALL, GetBendType yields 0 to 5, yet only 4 and 5 pass CanBend.
			if (CanBend()) {
				if (sign == 1) { StartCoroutine(DoBendLeft(iTime, str)); }
				else { StartCoroutine(DoBendRight(iTime, (str * -1)));  }
			}
			StartCoroutine(ResetBend(rTime + iTime));
			canBend = false;
		}
	}

	/// <summary>
	/// Eases cStr from 0 to str at str/2 per second (about two seconds), holds for iTime, then
	/// eases back at str/6 per second; for example, str 12 rises at 6 and falls at 2 per second.
	/// isBending stays true for 2 more seconds after the value reaches zero.
	/// </summary>
	private IEnumerator DoBendLeft (float iTime, float str)
	{
		isBending = true;
		if (type != 2 && type != 3) {
			OnStartCurve(1, null);
		}
		extraBendYield = 0;

		cStr = 0;
		// MoveTowards lands exactly on its target once it is within one step, so this float
		// equality check ends.
		while(cStr != str) {
			cStr = Mathf.MoveTowards(cStr, str, ((str/2) * Time.deltaTime));

			SetMatBend(cStr);

			yield return null;
		}

		yield return new WaitForSeconds(iTime);

		while(cStr != 0) {
			cStr = Mathf.MoveTowards(cStr, 0, ((str/6) * Time.deltaTime));
			
			SetMatBend(cStr);
			
			yield return null;
		}
		
		if (type != 2 && type != 3)
		{
			OnEndCurve(1, null);
		}

		yield return new WaitForSeconds(2f);
		isBending = false;
	}

	/// <summary>
	/// Same curve as DoBendLeft, for a negative str; Mathf.Abs keeps the step positive, so str -12
	/// moves down at 6 per second and back at 2 per second.
	/// </summary>
	private IEnumerator DoBendRight (float iTime, float str)
	{
		isBending = true;
		if (type != 2 && type != 3) {
			OnStartCurve(-1, null);
		}
		extraBendYield = 0;

		cStr = 0;
		while(cStr != str) {
			cStr = Mathf.MoveTowards(cStr, str, Mathf.Abs((str/2) * Time.deltaTime));

			SetMatBend(cStr);
			
			yield return null;
		}
		
		yield return new WaitForSeconds(iTime);
		
		while(cStr != 0) {
			cStr = Mathf.MoveTowards(cStr, 0, Mathf.Abs((str/6) * Time.deltaTime));
			
			SetMatBend(cStr);
			
			yield return null;
		}
		
		if (type != 2 && type != 3)
		{
			OnEndCurve(-1, null);
		}

		yield return new WaitForSeconds(2f);
		isBending = false;
	}

	private IEnumerator ResetBend (float iTime)
	{
		yield return new WaitForSeconds(iTime);
		canBend = true;
	}

	/// <summary>
	/// StopAllCoroutines cancels any running bend and any pending ResetBend on this component. The
	/// type becomes 2 (hill only, no curve events) when the first bend material has no sideways
	/// bend, and 4 otherwise; BendList must not be empty. canBend returns after CornerInterval.x
	/// plus ResetInterval.x.
	/// </summary>
	public void ForceHill ()
	{
		StopAllCoroutines();

		isWaitingToForceHill = false;
		if (BendList[0].GetFloat("_XBend") == 0.0f) {
			type = 2;
		}
		else {
			type = 4;
		}
		canBend = false;
		StartCoroutine(ForceHillRoutine(CornerInterval.x, -HillHeight.y));
		StartCoroutine(ResetBend(CornerInterval.x + ResetInterval.x));
	}

	IEnumerator ForceHillRoutine (float iTime, float str)
	{
		isBending = true;
		if (type != 2 && type != 3) {
			OnStartCurve(-1, null);
		}
		extraBendYield = 0;
		
		// Starts from the current material values, so an interrupted bend carries on smoothly;
		// xTarget is minus, zero or plus CornerStrength.y, from integer Range(-1,2).
		float xBend = BendList[0].GetFloat("_XBend");
		float yBend = BendList[0].GetFloat("_YBend");
		float xTarget = CornerStrength.y * UnityEngine.Random.Range(-1,2);
		
		// Both axes move at |str|/2 per second, but only yBend ends this loop, so xBend may not
		// yet be at xTarget; the return loop brings both axes to zero.
		while(yBend != str) {
			xBend = Mathf.MoveTowards(xBend, xTarget, Mathf.Abs((str/2) * Time.deltaTime));
			yBend = Mathf.MoveTowards(yBend, str, Mathf.Abs((str/2) * Time.deltaTime));
			
			action = CurrentAction.TurnAndHill;
			for(int i = 0; i < BendList.Count; i++) {
				if (BendList[i] != null) {
					BendList[i].SetFloat("_XBend", xBend);
					BendList[i].SetFloat("_YBend", yBend);
				}
			}
			DoExtraHillOffset(1, yBend);
			
			yield return null;
		}
		
		yield return new WaitForSeconds(iTime);

		while(yBend != 0 || xBend != 0) {
			xBend = Mathf.MoveTowards(xBend, 0, Mathf.Abs((str/2) * Time.deltaTime));
			yBend = Mathf.MoveTowards(yBend, 0, Mathf.Abs((str/2) * Time.deltaTime));
			
			action = CurrentAction.TurnAndHill;
			for(int i = 0; i < BendList.Count; i++) {
				if (BendList[i] != null) {
					BendList[i].SetFloat("_XBend", xBend);
					BendList[i].SetFloat("_YBend", yBend);
				}
			}
			DoExtraHillOffset(1, yBend);

			yield return null;
		}
		
		if (type != 2 && type != 3)
		{
			OnEndCurve(-1, null);
		}
		
		yield return new WaitForSeconds(2f);
		isBending = false;
	}
	
	/// <summary>
	/// Type 1 bends sideways only; types 2 and 3 bend vertically with the hill offset; types above
	/// 3 bend both axes by the same value; 0 and negative types change nothing. action records
	/// which branch was applied.
	/// </summary>
	private void SetMatBend (float bend)
	{
		if (type == 1) {
			action = CurrentAction.Turn;
			for(int i = 0; i < BendList.Count; i++) {
				if (BendList[i] != null)
					BendList[i].SetFloat("_XBend", bend);
			}
		}
		if (type == 2 || type == 3) {
			action = CurrentAction.Hill;
			for(int i = 0; i < BendList.Count; i++) {
				if (BendList[i] != null)
					BendList[i].SetFloat("_YBend", bend);
			}
			DoExtraHillOffset(1, bend);
		}
		if (type > 3) {
			action = CurrentAction.TurnAndHill;
			for(int i = 0; i < BendList.Count; i++) {
				if (BendList[i] != null) {
					BendList[i].SetFloat("_XBend", bend);
					BendList[i].SetFloat("_YBend", bend);
				}
			}
			DoExtraHillOffset(1, bend);
		}
	}

	void OnApplicationQuit ()
	{
		type = 4;
		SetMatBend(0);
	}

	/// <summary>
	/// With sign 1, extraOffset 0.5 and isign 1, a bend of -2 writes -1.5 to each offset material's
	/// _YBend, overwriting the value SetMatBend wrote to materials that are in both lists.
	/// </summary>
	private void DoExtraHillOffset (int isign, float bend)
	{
		// Only 1 is tested; any other sign takes the downhill offset.
		if (sign == 1) {
			for(int i = 0; i < OffsetList.Count; i++) {
				if (OffsetList[i] != null)
				{
					OffsetList[i].SetFloat("_YBend", bend + extraOffset * sign * isign);
				}
			}
		}
		else {
			for(int i = 0; i < OffsetList.Count; i++) {
				if (OffsetList[i] != null)
					OffsetList[i].SetFloat("_YBend", bend + extraOffsetDowngill * isign);
			}
		}
	}
	
	bool CanBend ()
	{
		// Type 1 needs NONE or SIDE_ONLY, types 2 and 3 need NONE or UP_DOWN_ONLY, and types above
		// 3 need ALL; any other type, including 0, is refused.
		TerrainInfo.AllowedBending typeOfBendingAllowed = RoadTileManager.instance.GetLastTileAllowedBending();

		if (type == 1 && CanBendSideways(typeOfBendingAllowed))
			return true;
		
		if ((type == 2 || type == 3) && CanBendUpDown(typeOfBendingAllowed))
			return true;
		
		if (type > 3 && CanBendAllWays(typeOfBendingAllowed))
			return true;
		
		return false;
	}
	
	bool CanBendSideways (TerrainInfo.AllowedBending typeOfBendingAllowed)
	{
		if (typeOfBendingAllowed == TerrainInfo.AllowedBending.NONE || 
		    typeOfBendingAllowed == TerrainInfo.AllowedBending.SIDE_ONLY)
			return true;
		
		return false;
	}
	
	bool CanBendUpDown (TerrainInfo.AllowedBending typeOfBendingAllowed)
	{
		if (typeOfBendingAllowed == TerrainInfo.AllowedBending.NONE || 
		    typeOfBendingAllowed == TerrainInfo.AllowedBending.UP_DOWN_ONLY)
			return true;
		
		return false;
	}
	
	bool CanBendAllWays (TerrainInfo.AllowedBending typeOfBendingAllowed)
	{
		if (typeOfBendingAllowed == TerrainInfo.AllowedBending.ALL)
			return true;
		
		return false;
	}
	
	bool CanBendAtAll (TerrainInfo.AllowedBending typeOfBendingAllowed)
	{
		if (typeOfBendingAllowed == TerrainInfo.AllowedBending.NONE )
		{
			return false; 
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// ALL gives a random 0 to 5 (upper bound excluded); NONE and SIDE_ONLY give 1, because the
	/// sideways test comes first; UP_DOWN_ONLY gives 2; any other value gives 6.
	/// </summary>
	int GetBendType ()
	{
		TerrainInfo.AllowedBending typeOfBendingAllowed = RoadTileManager.instance.GetLastTileAllowedBending();
		
		if (CanBendAllWays (typeOfBendingAllowed))
		{
			return UnityEngine.Random.Range(0, 6);
		} 
		else if (CanBendSideways(typeOfBendingAllowed))
		{
			return 1;
		}
		else if (CanBendUpDown (typeOfBendingAllowed))
		{
			return 2;
		}else
		{
			return 6;
		}
	}

	/// <summary>
	/// Signature of the curve events; the direction integer is boxed into sender.
	/// </summary>
	public delegate void GenericDelegate (object sender, EventArgs e);
}
