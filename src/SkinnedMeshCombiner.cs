using System.Collections.Generic;
using UnityEngine;

// This skinned mesh combiner runs through an array of skinned mesh renderes
// and merges them into a single skinned mesh, keeping a list of the materials used by the meshes.
// Optionally all main textures are packed into one atlas and the uv's are remapped into it.

public class SkinnedMeshCombiner : MonoBehaviour {
  // Properties
  int vertCount = 0;
  int normCount = 0;
  int triCount = 0;
  int uvCount = 0;

  int boneCount = 0;
  int bpCount = 0;
  int bwCount = 0;

  public SkinnedMeshRenderer[] SMRs; // If the array is empty it will try to find any children with the skinnedMesh component.
  public Material material; // Material for the combined mesh; copied and given the atlas texture when an atlas is built.
  public bool buildSuperAtlas; // Pack all textures into one super texture and rebuild the uv's.

  // Private vars
  Transform[] bones;
  Matrix4x4[] bindPoses;
  BoneWeight[] weights;
  Vector3[] verts;
  Vector3[] norms;
  int[] tris;
  Vector2[] uvs;
  List<Material> mats;
  int vertOffset = 0;
  int normOffset = 0;
  int triOffset = 0;
  int uvOffset = 0;
  int meshOffset = 0;
  SkinnedMeshRenderer smr;
  SkinnedMeshRenderer newSMR;
  int[] bCount;

  // Message Functions
  void Awake() {
    // An empty array is replaced by every SkinnedMeshRenderer under this object, which may include
    // renderers on child objects.
    if(SMRs.Length == 0) {
      SMRs = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
      if(SMRs.Length == 0) {
        Debug.LogError("SkinnedMeshCombiner - No SkinnedMeshRenderer's found, deactivating SkinnedMeshCombiner");
        // Disabling in Awake stops Start from running, so no combine is attempted with nothing to
        // merge.
        enabled = false;
      }
    }
  }

  void Start() {
    // Count the amount of the mesh's data
    foreach(SkinnedMeshRenderer smr in SMRs) {
      vertCount += smr.sharedMesh.vertices.Length;
      normCount += smr.sharedMesh.normals.Length;
      triCount += smr.sharedMesh.triangles.Length;
      uvCount += smr.sharedMesh.uv.Length;

      boneCount += smr.bones.Length;
      bpCount += smr.sharedMesh.bindposes.Length;
      bwCount += smr.sharedMesh.boneWeights.Length;
    }

    bCount = new int[3];
    bones = new Transform[boneCount];
    weights = new BoneWeight[bwCount];
    bindPoses = new Matrix4x4[bpCount];

    // Bone weights index into the combined bone array, so each mesh's indices shift by the bones
    // already added; e.g. with 20 bones from the first mesh, index 3 of the second becomes 23.
    int boneOffset = 0;
    // Transfer the bone data - construct new arrays
    foreach(SkinnedMeshRenderer smr in SMRs) {
      // Bones
      for( int i = 0; i < smr.bones.Length; i++) {
        bones[bCount[0]] = smr.bones[i];
        bCount[0]++;
      }

      // Bone weights
      for(int i = 0; i < smr.sharedMesh.boneWeights.Length; i++) {
        weights[bCount[1]] = smr.sharedMesh.boneWeights[i];
        weights[bCount[1]].boneIndex0 += boneOffset;
        weights[bCount[1]].boneIndex1 += boneOffset;
        weights[bCount[1]].boneIndex2 += boneOffset;
        weights[bCount[1]].boneIndex3 += boneOffset;
        bCount[1]++;
      }

      // Update offset
      boneOffset = bCount[0];

      // bind poses
      for(int i = 0; i < smr.sharedMesh.bindposes.Length; i++) {
        // Bind poses are appended in the same order as the bones, keeping pose i paired with bone
        // i.
        bindPoses[bCount[2]] = smr.sharedMesh.bindposes[i];
        bCount[2]++;
      }
    }

    verts = new Vector3[vertCount];
    norms = new Vector3[normCount];
    tris = new int[triCount];
    uvs = new Vector2[uvCount];

    Combine();

    // This script is not required any more, so destroy to save some overhead
    Destroy(this);
  }

  // Methods
  // This combine function is able to combine multipule meshes into one
  void Combine() {
    // Set up the Materials list which will store the material of each mesh
    // Go through all of the SkinnedMeshRenderers
    // If no material can be found in the materials list, add it
    mats = new List<Material> (); // MATS
    int count = 0; // Create count, this will be our index into the array
    // matSwitch maps each renderer to its material's index in mats, which is also the index of its
    // rect in the packed atlas.
    int[] matSwitch = new int[SMRs.Length];
    foreach(SkinnedMeshRenderer smr in SMRs) {
      // if the mesh renderer's sharedmaterial isn't in our mats list
      if((matSwitch[count] = FindIndex(mats, smr.sharedMaterial)) < 0) {

        // Add that one into the mats list
        mats.Add(smr.sharedMaterial); // MATS
        matSwitch[count] = mats.Count - 1;
      }
      count++; // On the next SMR
    }

    Texture2D tex = null;
    Rect[] rects = null;
    if(buildSuperAtlas) {
      // Go through each material, and create a super mega texture for all textures
      List<Texture2D> textures = new List<Texture2D>();
      foreach(Material mat in mats) {
        textures.Add((Texture2D)mat.mainTexture);
      }
      // PackTextures resizes this texture; 1024 is the maximum atlas size and 1 the pixel padding
      // between textures.
      tex = new Texture2D(1024, 1024);
      rects = tex.PackTextures(textures.ToArray(), 1, 1024);
    }

    count = 0;
    foreach(SkinnedMeshRenderer smr in SMRs) {
      // Record triangles
      foreach(int tri in smr.sharedMesh.triangles) {
        // Triangle indices are shifted by the vertices already recorded, so this must run before
        // this mesh's vertices advance vertOffset.
        tris[triOffset++] = tri + vertOffset;
      }

      // Record vertices
      foreach(Vector3 v in smr.sharedMesh.vertices) {
        verts[vertOffset++] = v;
      }

      // and normals
      foreach(Vector3 n in smr.sharedMesh.normals) {
        norms[normOffset++] = n;
      }

      // Rebuild the uv's into the atlas
      if(buildSuperAtlas) {
        Rect rect = rects[matSwitch[count]];
        foreach (Vector2 origUV in smr.sharedMesh.uv) {
          // Maps 0..1 uv into the mesh's atlas rect; e.g. rect x=0.5, width=0.25 turns u=0.5 into
          // 0.625.
          float U = Mathf.Lerp(rect.x, rect.width + rect.x, origUV.x); 
          float V = Mathf.Lerp(rect.y, rect.height + rect.y, origUV.y);
          uvs[uvOffset++] = new Vector2(U, V);
        }
      } else {
        foreach (Vector2 origUV in smr.sharedMesh.uv) {
          uvs[uvOffset++] = origUV;
        }
      }

      meshOffset++;
      count++;

      // Disable the renderer, we now have the combined mesh.
      smr.enabled = false;
    }

    // Assign tex to material
    if(buildSuperAtlas) {
      tex.Apply();
      // A copy is made so the shared material asset is not given the atlas texture.
      material = new Material(material);
      material.mainTexture = tex;
    }

    // Create mesh from data collected above and replace current mesh.
    Mesh combinedMesh = new Mesh();
    combinedMesh.name = gameObject.name;

    combinedMesh.vertices = verts;
    combinedMesh.normals = norms;
    combinedMesh.boneWeights = weights;
    combinedMesh.uv = uvs;
    // Triangles are assigned after vertices, since Unity checks triangle indices against the
    // current vertex count.
    combinedMesh.triangles = tris;

    combinedMesh.bindposes = bindPoses;

    // Create a new SkinnedMeshRenderer and assign the mesh
    newSMR = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
    newSMR.sharedMesh = combinedMesh;
    // Assign the bones to the SkinnedMeshRenderer
    newSMR.bones = bones;

    renderer.sharedMaterial = material;
    // Combined bounds may not follow the animated bones, so updating off screen keeps the mesh
    // from being culled wrongly.
    newSMR.updateWhenOffscreen = true;
  }

  // Methods
  int FindIndex(List<Material> listObjs, Material anObj) {
    // Find obj (Material) in array of obj's, return -1 otherwise
    for(int i = 0; i < listObjs.Count; i++) {
      // Comparison is by reference, so two different materials with identical settings are kept as
      // separate entries.
      if(anObj == listObjs[i])
        return i;
    }
    return -1;
  }
}
