/*
 * Every call goes through cam(), which records the camera's size the first time it runs. Drag and
 * scroll do nothing while moveToPos has locked the camera, but resetSize and insideCamera still
 * work.
 */
using UnityEngine;

/// <summary>
/// Moves and zooms Camera.main. moveToPos locks the camera on a point until unlockMove; zoom stays
/// between half and twice the size the camera started with.
/// </summary>
public static class MainCamera
{
    static float size0;
    static bool locked;

    static Camera cam()
    {
        // Zero means the start size is not read yet, so it is taken from the camera as it is at
        // the first call.
        if (size0 == 0)
        {
            size0 = Camera.main.orthographicSize;
        }
        return Camera.main;
    }

    public static void drag(Vector2 delta)
    {
        if (locked)
        {
            return;
        }
        Camera c = cam();
        // Subtracting the screen origin turns a pixel delta into a world offset at the current
        // zoom.
        Vector3 d = c.ScreenToWorldPoint(delta) - c.ScreenToWorldPoint(Vector3.zero);
        d.z = 0;
        c.transform.position = c.transform.position - d;
    }

    public static void scroll(Vector2 delta)
    {
        if (locked)
        {
            return;
        }
        Camera c = cam();
        // A positive y delta shrinks the size and zooms in; with a start size of 5 it stays
        // between 2.5 and 10.
        c.orthographicSize = Mathf.Clamp(c.orthographicSize - delta.y, size0 * 0.5f, size0 * 2);
    }

    public static void resetSize()
    {
        cam().orthographicSize = size0;
    }

    public static void moveToPos(Vector3 pos)
    {
        Transform t = cam().transform;
        t.position = new Vector3(pos.x, pos.y, t.position.z);
        locked = true;
    }

    public static void unlockMove()
    {
        locked = false;
    }

    public static bool insideCamera(Vector2 p)
    {
        Vector3 s = cam().WorldToScreenPoint(p);
        // Points on the screen edges count as inside.
        return s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height;
    }
}
