/*
 * On Awake, replaces each listed material's unsupported shader with whatever Shader.Find returns
 * for the same name.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxMaterialCollection : MonoBehaviour 
{
	public List<Material> Materials = new List<Material>();

	void Awake()
	{
		foreach (var mtrl in this.Materials)
		{
			if (!mtrl.shader.isSupported)
				mtrl.shader = Shader.Find(mtrl.shader.name);
		}
	}
}
