/*
 * Merges the meshes found under this object into this object's own MeshFilter. One path does this
 * for plain MeshFilters and the other for SkinnedMeshRenderers. Each path first fills its list
 * through a recursive search of the children, then builds one CombineInstance per entry, hides the
 * source objects, and shows this object with the merged mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class UtilCombineMesh : MonoBehaviour {
	List <MeshFilter> m_MeshFilters = new List <MeshFilter>();
	List < SkinnedMeshRenderer> m_SkinMeshFilters = new List <SkinnedMeshRenderer>();

	/// <summary>
	/// The merged mesh is drawn with whatever material this object's renderer already has. The
	/// search starts at the children, so this object's own MeshFilter is never included.
	/// </summary>
	public void StartCombineMesh(){
		FindMesh( transform );
		
		CombineInstance[] combine = new CombineInstance[m_MeshFilters.Count];

		for( int i = 0; i < m_MeshFilters.Count; i++ ){
			combine[i].mesh = m_MeshFilters[i].sharedMesh;

			Transform tf = m_MeshFilters[i].transform;
			// The piece's transform relative to the combining object, so deeper meshes
			// keep their parents' offsets.
			combine[i].transform = transform.worldToLocalMatrix * tf.localToWorldMatrix;

			m_MeshFilters[i].gameObject.SetActive(false);
		}

		// A new Mesh receives the combined data, so the source shared meshes are left unchanged.
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		transform.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each piece uses its sharedMesh, the unposed mesh rather than the current animated pose. It
	/// is placed at its parent's world position moved 50 units down z, with its own world rotation
	/// and its parent's world scale. Its parent object is then hidden. At least one renderer must
	/// be found, because the material is taken from the first.
	/// </summary>
	public void StartCombineSkinMesh(){
		FindSkinMesh( transform );
		
		CombineInstance[] combine = new CombineInstance[m_SkinMeshFilters.Count];

		for( int i = 0; i < m_SkinMeshFilters.Count; i++ ){
			combine[i].mesh = m_SkinMeshFilters[i].sharedMesh;

			Transform tf = m_SkinMeshFilters[i].transform;
			Vector3 vec = new Vector3( tf.parent.position.x,tf.parent.position.y,tf.parent.position.z-50 );
			combine[i].transform = Matrix4x4.TRS(vec, tf.rotation,tf.parent.lossyScale);

			m_SkinMeshFilters[i].transform.parent.gameObject.SetActive(false);
		}

		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		transform.GetComponent<MeshRenderer>().material = m_SkinMeshFilters[0].material;
		transform.gameObject.SetActive(true);		
	}


	/// <summary>
	/// Depth-first: a child's filter is added before the filters of its descendants.
	/// </summary>
	void FindMesh( Transform parent ) {
		foreach (Transform child in parent) { 
			if(child.gameObject.GetComponent<MeshFilter>() != null){
				m_MeshFilters.Add( child.gameObject.GetComponent<MeshFilter>());
			}
			
			if( child.childCount > 0){
				FindMesh( child );
			}
		}	
	}


	void FindSkinMesh( Transform parent ) {
		foreach (Transform child in parent) { 
			// Children with this name are skipped together with their whole subtrees.
			if( child.name != "5007" ){
				if(child.gameObject.GetComponent<SkinnedMeshRenderer>() != null){
					m_SkinMeshFilters.Add( child.gameObject.GetComponent<SkinnedMeshRenderer>());
				}
				
				if( child.childCount > 0){
					FindSkinMesh( child );
				}
			}
		}
	}
}
