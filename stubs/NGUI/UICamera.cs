// Stand-in for NGUI's UICamera: the host's press, move and release become NGUI events,
// sent by SendMessage to fallThrough (there is no hit testing, so nothing else is hit).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
    }

    // A move farther than this from the press, in pixels, starts a drag.
    private const float _DRAG_THRESHOLD = 5f;

    public static GameObject fallThrough;
    public static MouseOrTouch currentTouch;
    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

    private static bool _dragging;

    public static MouseOrTouch GetTouch(int index)
    {
        return activeTouches[index];
    }

    public static void Press(Vector2 pos)
    {
        currentTouch = new MouseOrTouch();
        currentTouch.pos = pos;
        activeTouches.Clear();
        activeTouches.Add(currentTouch);
        _dragging = false;
        _Send("OnPress", true);
    }

    public static void Move(Vector2 pos)
    {
        if (activeTouches.Count == 0)
            return;

        currentTouch = activeTouches[0];
        currentTouch.delta = pos - currentTouch.pos;
        currentTouch.pos = pos;
        currentTouch.totalDelta = currentTouch.totalDelta + currentTouch.delta;
        if (!_dragging && currentTouch.totalDelta.magnitude > _DRAG_THRESHOLD)
        {
            _dragging = true;
            _Send("OnDragStart", null);
        }
        if (_dragging)
            _Send("OnDrag", currentTouch.delta);
    }

    public static void Release()
    {
        if (activeTouches.Count == 0)
            return;

        currentTouch = activeTouches[0];
        activeTouches.Clear();
        if (_dragging)
            _Send("OnDragEnd", null);
        _Send("OnPress", false);
        if (!_dragging)
            _Send("OnClick", null);
        _dragging = false;
    }

    private static void _Send(string method, object arg)
    {
        if (fallThrough == null)
            return;
        if (arg == null)
            fallThrough.SendMessage(method);
        else
            fallThrough.SendMessage(method, arg);
    }
}
