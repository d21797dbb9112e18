/*
 * Merges the meshes of the listed source filters into one mesh on this object's filter and hides
 * their renderers. It rebuilds on enable, and every frame if doUpdate is set. Awake caches this
 * object's filter and renderer, turns the source renderers off and may build at once. OnDisable
 * frees the built mesh, and doOnlyOnce together with executed stops any later rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class iMeshCombiner : MonoBehaviour
{
	[System.Serializable]
	public class DataStruct
	{
		public MeshFilter 	iFilter;
		public Renderer		iRender;
		
		public DataStruct(MeshFilter _iFilter, Renderer _iRender)
		{
			iFilter = _iFilter;
			iRender = _iRender;	
		}
	}
	
	public DataStruct[] combiners;	
	
	public bool doUpdate;
	public bool dontActiveRender;
	public bool doOnAwake;
	
	public bool doOnlyOnce;	
	internal bool executed;
	
	internal MeshFilter 	m_filter;
	internal Renderer		m_renderer;
	
	internal Vector3 		lastPosition;	
	
	
	void Awake()
	{		
		m_filter = gameObject.GetComponent<MeshFilter>();
		m_renderer = gameObject.GetComponent<Renderer>();			
		
		SetRenderers(false);		
		if(!dontActiveRender)
		{
			m_renderer.enabled = true;
		}
		
		if(doOnAwake)
		{
			OnEnable();
		}
	}
	
	void SetRenderers(bool state)
	{
		for(int i=0; i<combiners.Length; i++)
		{
			combiners[i].iRender.enabled = state;
		}
	}
	
	void OnEnable()
	{
		if(doOnlyOnce && executed)
		{
			return;
		}
		
		Mesh tmpMesh = new Mesh();
		
		List<CombineInstance> list = new List<CombineInstance>();
		for(int i=0; i<combiners.Length; i++)
		{
			if(combiners[i].iFilter.sharedMesh != null)
			{
				CombineInstance ci = new CombineInstance();
				ci.mesh = combiners[i].iFilter.sharedMesh;
				// Offsets vertices by the source's world position minus this object's, using world
				// rotation but local scale, so sources are placed relative to this object's
				// origin.
				ci.transform = Matrix4x4.TRS(combiners[i].iFilter.transform.position - transform.position, combiners[i].iFilter.transform.rotation, combiners[i].iFilter.transform.localScale);
				combiners[i].iRender.enabled = false;
				list.Add(ci);
			}
		}		
		
		// Both flags are true: submeshes merge into one and each instance's matrix is applied.
		tmpMesh.CombineMeshes(list.ToArray(), true, true);
		// Once combined, the filter's mesh is this script's own, and a rebuild frees it.
		if(executed)
		{
			Destroy(m_filter.sharedMesh);
		}
		m_filter.mesh = tmpMesh;
		
		
		executed = true;
	}
	
	/// <summary>
	/// Frees the mesh on disable, so OnEnable rebuilds it unless doOnlyOnce has already run.
	/// </summary>
	void OnDisable()
	{
		Destroy(m_filter.sharedMesh);
		m_filter.mesh = null;
	}
	
	
	public void Update()
	{
		if(doUpdate)
		{
			OnEnable();
		}
	}
}
