/*
 * Pins an effect to a dummy node on a bound object, in play mode and in the editor.
 * BindToGameObject and SetDummyNodeName store the binding and call _Rebind, which caches the node
 * in _dummyNodeGO. Update then copies only that node's world position each frame, to this object
 * or, when ActvieChildren has entries, to each non-null child instead.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FxBindToDummyNode : MonoBehaviour
{
    public DummyNodeTypes DummyNodeName = DummyNodeTypes.ds_root;

    public GameObject BindedGameObject;

    public GameObject[] ActvieChildren;

    private GameObject _dummyNodeGO;

    /// <summary>
    /// Passing null leaves _dummyNodeGO as it was, so Update keeps following the node resolved
    /// earlier.
    /// </summary>
    public void BindToGameObject (GameObject go)
    {
        BindedGameObject = go;
        if (BindedGameObject != null)
        {
            _Rebind();
        }
    }

    public void SetDummyNodeName(DummyNodeTypes dummyNodeName)
    {
        DummyNodeName = dummyNodeName;
        if (BindedGameObject != null)
        {
            _Rebind();
        }
    }

    private void Start ()
    {
        if (BindedGameObject != null)
        {
            _Rebind();
            // Moves the effect onto the node in its first frame instead of waiting for the next
            // Update.
            Update();
        }
    }

    private void OnEnable()
    {
        Update();
    }

    private void Update()
    {
        // Update FX's position (do not update rotation).
        if (_dummyNodeGO != null)
        {
            if (ActvieChildren == null || ActvieChildren.Length == 0)
            {
                gameObject.transform.position = _dummyNodeGO.transform.position;
            }
            else
            {
                foreach (GameObject go in ActvieChildren)
                {
                    if (go != null)
                    {
                        go.transform.position = _dummyNodeGO.transform.position;
                    }
                }
            }
        }
    }

    private void _Rebind()
    {
        if (BindedGameObject == null)
        {
            DebugEx.LogError("FX's binded game object is null! (" + gameObject.ToString() + ")");
            return;
        }

        DummyNodes dummyNodes = BindedGameObject.GetComponent<DummyNodes>();
        if (dummyNodes == null)
        {
            DebugEx.LogError("FX's binded game object doesn't have DummyNodes component! (" + gameObject.ToString() + ")");
            return;
        }

        // The enum value is used as an index, so StaticDummyNodes needs a slot for each
        // DummyNodeTypes value. Only ds_root falls back to the bound object itself when its slot
        // is null.
        _dummyNodeGO = dummyNodes.StaticDummyNodes[(int)DummyNodeName];
        if (_dummyNodeGO == null && DummyNodeName == DummyNodeTypes.ds_root)
        {
            _dummyNodeGO = BindedGameObject;
        }
    }
}
