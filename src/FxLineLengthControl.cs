/*
 * Stretches each LineRenderer in LineRenders between two dummy nodes. The start node comes from
 * the FxBindToDummyNode on the same object. The target comes from
 * ConnectToTargetGameObjectDummyNode. Update writes positions 0 and 1 only while both are set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FxLineLengthControl : MonoBehaviour
{
    public LineRenderer[] LineRenders;

    private GameObject _startDummyNodeGO;

    private GameObject _targetDummyNodeGO;

    public void ConnectToTargetGameObjectDummyNode(GameObject targetGameObject, DummyNodeTypes targetDummyNodeType = DummyNodeTypes.ds_root)
    {
        DummyNodes targetGoDummyNodes = targetGameObject.GetComponent<DummyNodes>();
        // The target object must carry a DummyNodes component, and there is no ds_root fallback to
        // the object itself.
        _targetDummyNodeGO = targetGoDummyNodes.StaticDummyNodes[(int)targetDummyNodeType];
    }

    private void OnEnable()
    {
        // The start node is resolved once and then kept across later enables, so rebinding
        // FxBindToDummyNode afterwards does not move the line's start.
        if (_startDummyNodeGO == null)
        {
            FxBindToDummyNode fxBindToDummyNode = GetComponent<FxBindToDummyNode>();
            if (fxBindToDummyNode.BindedGameObject != null)
            {
                GameObject bindedGameObject = fxBindToDummyNode.BindedGameObject;
                DummyNodes bindedGoDummyNodes = bindedGameObject.GetComponent<DummyNodes>();
                _startDummyNodeGO = bindedGoDummyNodes.StaticDummyNodes[(int)fxBindToDummyNode.DummyNodeName];
            }
        }
        Update();
    }

    private void OnDisable()
    {
        // Clearing the target means ConnectToTargetGameObjectDummyNode must be called again after
        // every re-enable before lines are drawn.
        _targetDummyNodeGO = null;
    }

    private void Update()
    {
        if (_startDummyNodeGO != null && _targetDummyNodeGO != null)
        {
            foreach (LineRenderer lineRender in LineRenders)
            {
                lineRender.SetPosition(0, _startDummyNodeGO.transform.position);
                lineRender.SetPosition(1, _targetDummyNodeGO.transform.position);
            }
        }
    }
}
