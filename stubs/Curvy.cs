// Stand-in for Curvy Splines: a spline as the polyline through its child transforms, and a controller placed on it.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        // Total length of the polyline through the children, in world units.
        public float Length
        {
            get
            {
                float tLength = 0;
                for (int i = 1; i < transform.childCount; i++)
                {
                    tLength += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
                }
                return tLength;
            }
        }

        // World position at theDistance along the polyline, clamped to its ends.
        public Vector3 InterpolateByDistance(float theDistance)
        {
            Vector3 tPos = transform.GetChild(0).position;
            for (int i = 1; i < transform.childCount; i++)
            {
                Vector3 tNext = transform.GetChild(i).position;
                float tSegment = Vector3.Distance(tPos, tNext);
                if (theDistance <= tSegment)
                {
                    return Vector3.Lerp(tPos, tNext, tSegment > 0 ? Mathf.Clamp(theDistance / tSegment, 0, 1) : 0);
                }
                theDistance -= tSegment;
                tPos = tNext;
            }
            return tPos;
        }
    }

    public enum CurvyPositionMode
    {
        Relative,
        WorldUnits
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : MonoBehaviour
    {
        public CurvySpline Spline;
        // Read as a fraction of the length (Relative) or a distance (WorldUnits).
        public CurvyPositionMode PositionMode = CurvyPositionMode.Relative;
        public float InitialPosition;
        public float Speed;

        // As the package does on start: a controller with a spline puts its object at InitialPosition.
        void Start()
        {
            if (null != Spline) Prepare();
        }

        public void Prepare()
        {
            float tDistance = CurvyPositionMode.Relative == PositionMode ? InitialPosition * Spline.Length : InitialPosition;
            transform.position = Spline.InterpolateByDistance(tDistance);
        }
    }
}
