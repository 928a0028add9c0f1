/*
 * Holds a rectangle's width, height, left and top as plain doubles.
 */
using Sys;

namespace GARRITRO
{
    public class DBounds
    {
        public double Width;
        public double Height;
        public double Left;
        public double Top;

        public DBounds() { }
    }
}
