/*
 * Each frame, copies the world position of a node held in another object's DummyNodes array into
 * this object's local position. The node is chosen through BindToGameObject or the public fields
 * and resolved once in Start.
 */
using UnityEngine;

public class BindToDummyNode : MonoBehaviour 
{
	public GameObject BindedGameObject = null;
	public DummyNodeTypes DummyNodeName = DummyNodeTypes.ds_head;
	
	private GameObject _dummyNodeGO = null;
	
	public void BindToGameObject(GameObject go)
	{
		BindToGameObject(go, DummyNodeTypes.ds_head);
	}
	
	public void BindToGameObject(GameObject go, DummyNodeTypes dummyNodeType)
	{
		BindedGameObject = go;
		DummyNodeName = dummyNodeType;
	}
	
	void Start() 
	{
		if(BindedGameObject==null)
		{
			DebugEx.LogError("Binded game object is null!");
			return;
		}
		
		DummyNodes dn = BindedGameObject.GetComponent<DummyNodes>();
		if(dn==null)
		{
			DebugEx.LogError("Binded game object doesn't have DummyNodes component!");
			return;
		}
		
		// The enum value is cast to an array index, so enum order must match the array slots. A
		// binding changed after Start is not picked up.
		_dummyNodeGO = dn.StaticDummyNodes[(int)DummyNodeName];
	}
	
	void Update () 
	{
		if(_dummyNodeGO!=null)
		{
			// This equals the node's world position only while this object's parent has no offset,
			// rotation or scale.
			gameObject.transform.localPosition = _dummyNodeGO.transform.position;
		}
	}
}
