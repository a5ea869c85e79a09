/*
 * Tests whether two 2D segments cross and gives the crossing point.
 */
using UnityEngine;

namespace LineSegmentsIntersection
{
    public static class Math2d
    {

        public static bool LineSegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 intersection)
        {
            intersection = Vector2.zero;

            var d = (p2.x - p1.x) * (p4.y - p3.y) - (p2.y - p1.y) * (p4.x - p3.x);

            if (d == 0.0f)
            {
                return false;
            }

            // u and v are the positions along p1-p2 and p3-p4, inclusive from 0 to 1, so touching
            // endpoints count, while parallel segments (d = 0) never do. For (0,0)-(2,2) and
            // (0,2)-(2,0), d = -8 and u = v = 0.5, giving (1,1).
            var u = ((p3.x - p1.x) * (p4.y - p3.y) - (p3.y - p1.y) * (p4.x - p3.x)) / d;
            var v = ((p3.x - p1.x) * (p2.y - p1.y) - (p3.y - p1.y) * (p2.x - p1.x)) / d;

            if (u < 0.0f || u > 1.0f || v < 0.0f || v > 1.0f)
            {
                return false;
            }

            intersection.x = p1.x + u * (p2.x - p1.x);
            intersection.y = p1.y + u * (p2.y - p1.y);

            return true;
        }
    }
   
}
