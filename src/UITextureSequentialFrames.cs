/*
 * Plays a sprite-sheet animation on a UITexture by moving its uvRect over an XSize by YSize grid,
 * one frame every FrameTime seconds. Sequential mode steps from StartFrame to the last cell, then
 * either waits SequentialLoopInterval and restarts, or stops on the last frame. Fixed mode shows
 * StartFrame once, and Random mode does nothing. StartFrame counts from 1, while frame indices
 * count from 0.
 */
using UnityEngine;

public class UITextureSequentialFrames : MonoBehaviour 
{
    public enum PlayModes
    {
        Sequential,
        Fixed,
        Random,
    }
    public PlayModes PlayMode;

    public int XSize = 2;
    public int YSize = 2;
    public bool SequentialLoop = true;
    public float SequentialLoopInterval = 0.0f;
    public int StartFrame = 1;
    public float FrameTime = 1.0f;
    
    private UITexture _texture;
    private float _count;
    private float _unitX;
    private float _unitY;
    private float _startTime;
    private float _loopIntervalStartTime;
    private Rect _uvRect = new Rect();
    private bool _isPlaying;

    // Use this for initialization
    void Start () 
    {
        _texture = gameObject.GetComponent<UITexture>();
        DebugEx.Assert(_texture != null);
        _count = XSize * YSize;
        _unitX = 1.0f / XSize;
        _unitY = 1.0f / YSize;

        // Clamps StartFrame to 1 through the cell count, so on a 2 by 2 grid 7 becomes 4.
        if(StartFrame <= 0)
        {
            StartFrame = 1;
        }
        else if(StartFrame > XSize * YSize)
        {
            StartFrame = XSize * YSize;
        }
        _isPlaying = true;
    }

    void OnEnable()
    {
        _startTime = Time.time;
        _isPlaying = true;
    }

    void Update ()
    {
        if (!_isPlaying)
            return;
        if (PlayMode == PlayModes.Sequential)
        {
            // A nonzero _loopIntervalStartTime means a pause between loops; the last frame stays
            // shown until SequentialLoopInterval has passed.
            if (_loopIntervalStartTime > 0.0f)
            {
                if((Time.time - _loopIntervalStartTime) > SequentialLoopInterval)
                {
                    _loopIntervalStartTime = 0.0f;
                    _startTime = Time.time;
                }
                else
                {
                    return;
                }
            }

            // With a 2 by 2 grid, FrameTime 0.5 and StartFrame 1, 1.2 s after the start gives
            // floor(2.4 % 4) = 2; StartFrame then shifts this index.
            int index = Mathf.FloorToInt(((Time.time - _startTime) / FrameTime) % _count);
            index += (StartFrame - 1);
            if (index >= ((XSize * YSize) - 1))
            {
                if(SequentialLoop)
                {
                    _loopIntervalStartTime = Time.time;
                }
                else
                {
                    index = (XSize * YSize) - 1;
                    _isPlaying = false;
                }
            }

            _SetToFrame(index);
        }
        else if(PlayMode == PlayModes.Fixed)
        {
            _SetToFrame(StartFrame - 1);
            _isPlaying = false;
        }
        else if(PlayMode == PlayModes.Random)
        {
        }
    }

    private void _SetToFrame(int index)
    {
        // Frames run left to right, top row first, with UV y flipped. On a 2 by 2 grid, index 3
        // maps to x 0.5..1 and y 0..0.5, the bottom right cell.
        _uvRect.xMin = (index % XSize) * _unitX;
        _uvRect.xMax = _uvRect.xMin + _unitX;
        float v1 = (index / XSize) * _unitY;
        float v2 = v1 + _unitY;
        _uvRect.yMax = 1.0f - v1;
        _uvRect.yMin = 1.0f - v2;
        _texture.uvRect = _uvRect;
    }
}
