/*
 * One detection box: an id, a score, x, y, w, h and an angle; every field except the int id is a
 * float.
 */
namespace PelnoLio
{
    public struct DetToolBox
    {
        public int id;

        public float score;

        public float x;

        public float y;

        public float w;

        public float h;

        public float angle;
    }
}
