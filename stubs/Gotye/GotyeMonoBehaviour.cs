// Replaces the Gotye chat service's component: hands queued callbacks to the listeners each frame.
// Global namespace, as InitializationSystem adds it without a using of gotye.
using UnityEngine;

public class GotyeMonoBehaviour : MonoBehaviour
{
    private void Update()
    {
        gotye.GotyeAPI.Deliver();
    }
}
