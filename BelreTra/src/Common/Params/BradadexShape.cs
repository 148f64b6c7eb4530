/*
 * Holds polylines as singly linked point lists, kept as head/tail and chained to each other
 * through prev/next, with a stored point count.
 */
namespace BelreTra.Common.Params
{
    public class BradadexPolyLine
    {
        public BradadexPolyPoint head;
        public BradadexPolyPoint tail;
        public BradadexPolyLine prev;
        public BradadexPolyLine next;
        public int pointSize;
    }
    public class BradadexPolyPoint
    {
        public int x;
        public int y;
        public BradadexPolyPoint next;
    }
}
