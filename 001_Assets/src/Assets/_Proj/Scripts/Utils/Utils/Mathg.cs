/*
 * Holds stateless helpers for vectors, colours, ranges and 2D segment intersection. Every public
 * CheckLinesIntersection overload passes its work to __CheckLinesIntersection, which uses only x
 * and y.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace ALTEVEL
{
    public static class Mathg
    {
        public static string Vector3ToString(Vector3 v)
        {
            // Uses the invariant culture so the text round-trips through Vector3FromString on any
            // locale; for example, (1.5, 2, -3) becomes "1.5,2,-3".
            return string.Join(",", new string[] {v.x.ToString(CultureInfo.InvariantCulture), v.y.ToString(CultureInfo.InvariantCulture), v.z.ToString(CultureInfo.InvariantCulture) });
        }

        public static Vector3 Vector3FromString(string sv)
        {
            // Empty pieces are dropped, so "1,,2,3" still gives (1, 2, 3). Fewer than three
            // numbers throws, and any numbers past the third are ignored.
            var p = sv.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
           
        }

        public static Vector2 Multiply(Vector2 v1, Vector2 v2)
        {
            return new Vector2(v1.x * v2.x, v1.y * v2.y);
        }

        public static bool Between(Vector3 val, Vector3 min, Vector3 max)
        {
            // Unlike the float and int overloads, each min component must not exceed its max, or
            // the result is false.
            return val.x >= min.x && val.y >= min.y && val.z >= min.z && val.x <= max.x && val.y <= max.y && val.z <= max.z;
        }

        public static bool Between(float val, float min, float max)
        {
            // The bounds may come in either order; for example, Between(5, 10, 0) is true.
            return val >= Mathf.Min(min, max) && val <= Mathf.Max(min, max);
        }

        public static bool Between(int val, int min, int max)
        {
            return val >= Mathf.Min(min, max) && val <= Mathf.Max(min, max);
        }

        public static Color ColorIntToFloat(byte r, byte g, byte b)
        {
            return new Color(r / 255f, g / 255f, b / 255f);
        }

        public static Color ColorIntToFloat(byte r, byte g, byte b, byte a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static float InversLerp(Vector3 min, Vector3 max, Vector3 val)
        {
            // Uses the first axis whose min and max differ. For example, min (0,0,0), max (0,10,0)
            // and val (5,7,0) skip x and return 0.7 from y, and Mathf.InverseLerp clamps the
            // result to 0..1.
            if (min.x != max.x)
                return Mathf.InverseLerp(min.x, max.x, val.x);
            if (min.y != max.y)
                return Mathf.InverseLerp(min.y, max.y, val.y);
            if (min.z != max.z)
                return Mathf.InverseLerp(min.z, max.z, val.z);

            // Reached only when all three axes have equal min and max, so there is no range to
            // measure against.
            return 0;
        }

        public static Rect Lerp(Rect r1, Rect r2, float t)
        {
            return new Rect(Lerp(r1.x, r2.x, t), Lerp(r1.y, r2.y, t), Lerp(r1.width, r2.width, t), Lerp(r1.height, r2.height, t));
        }

        public static Vector2 Lerp(Vector2 v1, Vector2 v2, float t)
        {
            return v1 + (v2 - v1) * t;
        }

        public static Vector3 Lerp(Vector3 v1, Vector3 v2, float t)
        {
            return v1 + (v2 - v1) * t;
        }

        public static float Lerp(float f1, float f2, float t)
        {
            // Not clamped: t = 2 between 0 and 10 gives 20, so t outside 0..1 extrapolates.
            return f1 + (f2 - f1) * t;
        }

        public static Color Lerp(Color c1, Color c2, float t)
        {
            return c1 + (c2 - c1) * t;
        }

        public static Vector3 Clamp(Vector3 val, Vector3 min, Vector3 max)
        {
            val.x = Clamp(val.x, min.x, max.x);
            val.y = Clamp(val.y, min.y, max.y);
            val.z = Clamp(val.z, min.z, max.z);
            return val;
        }

        public static float Clamp(float value, float min, float max)
        {
            // Swapped bounds are put in order first, so Clamp(15, 10, 0) returns 10.
            float minn = Mathf.Min(min, max);
            float maxx = Mathf.Max(min, max);
            if (value < minn)
            {
                return minn;
            }
            if (value > maxx)
            {
                return maxx;
            }
            return value;
        }

        public static bool PointInRectBounds(Vector2 p, Bounds bounds)
        {
            // Ignores z and treats the bounds as a rectangle in the xy plane. Points on the edges
            // count as inside.
            return p.x >= bounds.center.x - bounds.extents.x && p.x <= bounds.center.x + bounds.extents.x &&
                   p.y >= bounds.center.y - bounds.extents.y && p.y <= bounds.center.y + bounds.extents.y;
        }

        public static bool PointInBounds(Vector3 p, Bounds bounds)
        {
            return p.x >= bounds.center.x - bounds.extents.x && p.x <= bounds.center.x + bounds.extents.x &&
                   p.y >= bounds.center.y - bounds.extents.y && p.y <= bounds.center.y + bounds.extents.y &&
                   p.z >= bounds.center.z - bounds.extents.z && p.z <= bounds.center.z + bounds.extents.z;
        }

        public static bool  PointBetweenPoints(Vector2 p, Vector2 p1, Vector2 p2)
        {
            return p.x >= Mathf.Min(p1.x, p2.x) && p.x <= Mathf.Max(p1.x, p2.x) && p.y >= Mathf.Min(p1.y, p2.y) && p.y <= Mathf.Max(p1.y, p2.y);
        }

        // main methods

        public static bool CheckLinesIntersection(Vector2[] l1, Vector2[] l2)
        {
            Vector2 tempIntersectionPoint;
            // Uses only the first two elements of each array, and shorter arrays throw.
            return __CheckLinesIntersection(l1[0], l1[1], l2[0], l2[1], out tempIntersectionPoint);
        }

        public static bool CheckLinesIntersection(Vector2[] l1, Vector2[] l2, out Vector2 tempCollisionPoint)
        {
            return __CheckLinesIntersection(l1[0], l1[1], l2[0], l2[1], out tempCollisionPoint);
        }

        public static bool CheckLinesIntersection(Vector3[] l1, Vector3[] l2)
        {
            Vector2 tempIntersectionPoint;
            // Each Vector3 converts implicitly to Vector2 here, so z is dropped and the test runs
            // on the xy projection.
            return __CheckLinesIntersection(l1[0], l1[1], l2[0], l2[1], out tempIntersectionPoint);
        }

        public static bool CheckLinesIntersection(Vector3 l11, Vector3 l12, Vector3 l21, Vector3 l22)
        {
            Vector2 tempIntersectionPoint;
            return __CheckLinesIntersection(l11, l12, l21, l22, out tempIntersectionPoint);
        }


        public static bool CheckLinesIntersection(Vector2 l11, Vector2 l12, Vector2 l21, Vector2 l22, out Vector2 tempIntersectionPoint)
        {
            return __CheckLinesIntersection(l11, l12, l21, l22, out tempIntersectionPoint);
        }

        private static bool __CheckLinesIntersection(Vector2 l11, Vector2 l12, Vector2 l21, Vector2 l22, out Vector2 tempIntersectionPoint)
        {
            float X11 = l11.x;
            float X12 = l12.x;
            float X21 = l21.x;
            float X22 = l22.x;

            float Y11 = l11.y;
            float Y12 = l12.y;
            float Y21 = l21.y;
            float Y22 = l22.y;


            // On every false return, the out point stays zero.
            tempIntersectionPoint = Vector2.zero;
            // d is the cross product of the two direction vectors. Zero means the segments are
            // parallel or collinear, and they return false even when they overlap.
            float d = (X11 - X12) * (Y21 - Y22) - (Y11 - Y12) * (X21 - X22);

            if (d == 0f)
                return false;
            // Finds where the two infinite lines meet using the determinant formula. For example,
            // (0,0)-(2,2) and (0,2)-(2,0) give d = -8, x = -8 / -8 = 1 and y = 1.
            float x = ((X21 - X22) * (X11 * Y12 - Y11 * X12) - (X11 - X12) * (X21 * Y22 - Y21 * X22)) / d;
            float y = ((Y21 - Y22) * (X11 * Y12 - Y11 * X12) - (Y11 - Y12) * (X21 * Y22 - Y21 * X22)) / d;

            // The four box checks, widened by tolerance a, keep the crossing point inside both
            // segments. A point that lands just past an endpoint through float rounding still
            // counts.
            const float a = 0.00001f;
            if (x < Mathf.Min(X11, X12) - a || x > Mathf.Max(X11, X12) + a)
            {
                return false;
            }
            if (y < Mathf.Min(Y11, Y12) - a || y > Mathf.Max(Y11, Y12) + a)
            {
                return false;
            }
            if (x < Mathf.Min(X21, X22) - a || x > Mathf.Max(X21, X22) + a)
            {
                return false;
            }
            if (y < Mathf.Min(Y21, Y22) - a || y > Mathf.Max(Y21, Y22) + a)
            {
                return false;
            }


            tempIntersectionPoint.Set(x, y);
            return true;
        }
    }
}
