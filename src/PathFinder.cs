/*
 * Moves a player object over the navmesh and turns screen taps into world positions. The
 * constructor adds a NavMeshAgent to the player and configures it. Pick tries three raycasts in
 * order: selectable models, then the navmesh layer, then a horizontal plane at the player's
 * height. It stores the hit position for GetLastPickPosition and, for a model hit, the object for
 * GetSelectedModel. GotoDestination sets speed and acceleration and retargets the agent, and
 * IsArrived compares the horizontal distance to the destination.
 */
using UnityEngine;

public class PathFinder
{
    /// <summary>
    /// Horizontal distance below which a new destination is skipped and arrival is reported.
    /// </summary>
    public const float IGNORED_DISTANCE = 0.2f;
    public const float ACCELERATION = 20;
    public const float SPEED = 4.5f;

    private GameObject _selectedModel = null;

    private readonly GameObject _PLAYER = null;
    private readonly NavMeshAgent _NAV_AGENT = null;

    private Vector3 _lastPickPosition = new Vector3();

    private Vector3 _pickingPosVec3 = Vector3.zero;

    public PathFinder(GameObject go)
    {
        DebugEx.Assert(go != null);
        _PLAYER = go;
        _NAV_AGENT = _PLAYER.AddComponent<NavMeshAgent>();
        DebugEx.Assert(_NAV_AGENT != null);

        _NAV_AGENT.acceleration = ACCELERATION;
        _NAV_AGENT.angularSpeed = 360;
        _NAV_AGENT.autoBraking = true;
        _NAV_AGENT.baseOffset = 0.0041f;
        _NAV_AGENT.radius = 0.01f;
        _NAV_AGENT.speed = SPEED;
        _NAV_AGENT.stoppingDistance = 0.1f;
    }

    public void Stop()
    {
        _NAV_AGENT.Stop();
    }

    public void Resume()
    {
        _NAV_AGENT.Resume();
    }

    public bool Pick(Vector2 pickPos)
    {
        // The screen point keeps z at 0.
        _pickingPosVec3.x = pickPos.x;
        _pickingPosVec3.y = pickPos.y;

        // The first hit wins; when all three miss, the last pick position keeps its previous
        // value.
        if (_GetPickBySelectableModel(_pickingPosVec3, ref _lastPickPosition))
        {
            return true;
        }
        else if (_GetPickByNavMesh(_pickingPosVec3, ref _lastPickPosition))
        {
            return true;
        }
        else if (_GetPickByPlane(_pickingPosVec3, ref _lastPickPosition))
        {
            return true;
        }
        return false;
    }

    private bool _GetPickBySelectableModel(Vector3 pickPos, ref Vector3 sceneWorldPos)
    {
        // Cleared on every pick, so a selection remains only when this pick hits a model.
        _selectedModel = null;

        if (Camera.main == null)
        {
            return false;
        }

        Ray ray = Camera.main.ScreenPointToRay(pickPos);
        int layerMask = 1 << (int)Layers.SelectableModel;
        
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
        {
            _selectedModel = hit.collider.gameObject;
            // Uses the model's transform position rather than the hit point, so any hit on a model
            // picks its origin.
            sceneWorldPos = hit.collider.transform.position;
            return true;
        }

        return false;
    }

    private bool _GetPickByNavMesh(Vector3 pickPos, ref Vector3 sceneWorldPos)
    {
        if (Camera.main == null)
        {
            return false;
        }

        Ray ray = Camera.main.ScreenPointToRay(pickPos);
        int layerMask = 1 << (int)Layers.NavMesh;
        RaycastHit hit;
        // Navmesh hits are limited to 100 units, while the model raycast is unbounded.
        if (Physics.Raycast(ray, out hit, 100.0f, layerMask))
        {
            sceneWorldPos = hit.point;
            return true;
        }

        return false;
    }

    private bool _GetPickByPlane(Vector3 pickPos, ref Vector3 sceneWorldPos)
    {
        if (Camera.main == null)
        {
            return false;
        }

        Ray ray = Camera.main.ScreenPointToRay(pickPos);
        float distance;
        // The plane faces up through the player's height, so a tap that misses every collider
        // still gives a point level with the player. A ray parallel to the plane or pointing away
        // from it misses.
        Plane plane = new Plane(Vector3.up, new Vector3(0, _PLAYER.transform.position.y, 0));
        if (plane.Raycast(ray, out distance))
        {
            sceneWorldPos = ray.origin + ray.direction * distance;
            return true;
        }

        return false;
    }

    public GameObject GetSelectedModel()
    {
        return _selectedModel;
    }

    public Vector3 GetLastPickPosition()
    {
        return _lastPickPosition;
    }

    public bool GotoDestination(Vector3 destination, float speed, float acceleration)
    {
        // A speed within 0.01 of zero means the default: 0 gives SPEED (4.5), and 6 gives 6.
        // Acceleration works the same way.
        if (speed > -0.01 && speed < 0.01)
        {
            _NAV_AGENT.speed = SPEED;
        }
        else
        {
            _NAV_AGENT.speed = speed;
        }
        if (acceleration > -0.01 && acceleration < 0.01)
        {
            _NAV_AGENT.acceleration = ACCELERATION;
        }
        else
        {
            _NAV_AGENT.acceleration = acceleration;
        }

        // Compared with the agent's current destination, so a target within 0.2 horizontally is
        // ignored and the method returns false.
        float distance = _GetHorizontalDistance(destination, _NAV_AGENT.destination);
        if (distance > IGNORED_DISTANCE)
        {
            _NAV_AGENT.destination = destination;
            return true;
        }

        return false;
    }

    public bool IsArrived(float ignoredDistance)
    {
        // The threshold is the larger of the argument and 0.2; passing 0.05 still uses 0.2.
        return _GetHorizontalDistance(_PLAYER.transform.position, _NAV_AGENT.destination) < Mathf.Max(ignoredDistance, IGNORED_DISTANCE);
    }

    private float _GetHorizontalDistance(Vector3 from, Vector3 to)
    {
        Vector3 v3 = from - to;
        // Height is dropped so only the ground-plane distance counts.
        v3.y = 0;
        return v3.magnitude;
    }
}
