/*
 * Tells whether the current pointer is over the game area rather than over UI, using EventSystem
 * hit tests. IsTouchScreen is fixed to true, so IsOnMultitouchableLayer always takes the touch
 * path.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class TouchHelper
{
    public static bool IsTouchScreen { get { return true; } }

    public static float GetDPI()
    {
        float dpi = Screen.dpi;
        // Screen.dpi reports 0 when unknown, so values outside 25 to 9999 fall back to 96.
        if (dpi < 25 || dpi > 9999)
        {
            // Assume DPI to be "normal" DPI of 96.0
            dpi = 96.0f; 
        }
        return dpi;
    }

    public static bool IsTouchOnMultitouchableLayer
    {
        get
        {
            // Only the first touch is tested, and with no touches the result is false.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                return !EventSystem.current.IsPointerOverGameObject(touch.fingerId);
            }
            return false;
        }
    }

    public static bool IsMouseOverMultitouchableLayer
    {
        get
        {
            // Pointer id -1 is the left mouse button.
            return !EventSystem.current.IsPointerOverGameObject(-1);
        }
    }

    public static bool IsOnMultitouchableLayer
    {
        get
        {
            return IsTouchScreen ? IsTouchOnMultitouchableLayer : IsMouseOverMultitouchableLayer;
        }
    }
}
