/*
 * Adds a Transform extension that destroys each child's GameObject at the end of the frame.
 */
using UnityEngine;

public static class Helpers
{
    public static void DestroyChildren(this Transform t)
    {
        foreach (Transform child in t)
        {
            GameObject.Destroy(child.gameObject);
        }
    }
}
