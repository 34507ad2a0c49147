/*
 * Tests whether two Rects overlap after normalizing negative sizes; rectangles that only share an
 * edge do not count as overlapping.
 */
using UnityEngine;

namespace ProjectRpg.MecanimEventEditor {
    public static class ExRect {
        public static bool Intersect(this Rect a, Rect b) {
            FlipNegative(ref a);
            FlipNegative(ref b);
            var noX1 = a.xMin < b.xMax;
            var noX2 = a.xMax > b.xMin;
            var noY1 = a.yMin < b.yMax;
            var noY2 = a.yMax > b.yMin;
            return noX1 && noX2 && noY1 && noY2;
        }

        public static void FlipNegative(ref Rect r) {
            float d;
            if (r.width < 0) {
                // A rect at x 10 with width -4 becomes x 6 with width 4, covering the same span.
                r.x -= (r.width = d = r.width * -1f);
            }
            if (r.height < 0) {
                r.y -= (r.height = d = r.height * -1f);
            }
        }
    }
}
