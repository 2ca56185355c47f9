/*
 * Hides the mesh of each listed formation node whenever enabled, leaving the node transforms in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormationMold : MonoBehaviour 
{
	public List<Transform> FormationNodes;

	void OnEnable()
	{
		foreach(Transform node in FormationNodes)
		{
			MeshRenderer meshRenderer = node.GetComponent<MeshRenderer>();
			if(meshRenderer!=null)
			{
				meshRenderer.enabled = false;
			}
		}
	}

}
