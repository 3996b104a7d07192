/*
 * Checks whether an integer is a perfect square by squaring its floored square root.
 */
using System;

namespace Duku
{
    public static class DukuUtil
    {
        public static bool PerfectSquare(int nVal)
        {
            return (Math.Pow(Math.Floor(Math.Sqrt(nVal)), 2) == nVal);
        }
    }
}
