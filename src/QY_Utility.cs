/*
 * Static helpers: converting milliseconds to a TimeSpan, and destroying every child of a
 * GameObject.
 */
using UnityEngine;

namespace BrinoTia
{
    /// <summary>
    /// General helpers: time conversion and clearing a parent's children.
    /// </summary>
    public static class QY_Utility
    {
        public static System.TimeSpan MillisecondsToTimeSpan(double theMilliseconds)
        {
            return System.TimeSpan.FromMilliseconds(theMilliseconds);
        }

        public static void DestroyAllChildren(GameObject theGO)
        {
            // Walks from the last child down to index 0, so every index stays valid while the
            // children are removed.
            for (int i = theGO.transform.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(theGO.transform.GetChild(i).gameObject);
            }
        }
    }
}
