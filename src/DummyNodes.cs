/*
 * Holds one node GameObject per DummyNodeTypes value, sized by its Count member.
 */
using UnityEngine;

public class DummyNodes : MonoBehaviour
{
	public GameObject[] StaticDummyNodes = new GameObject[(int)DummyNodeTypes.Count];
}
