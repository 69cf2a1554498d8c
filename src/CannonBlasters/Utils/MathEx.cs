namespace CannonBlasters.Utils
{
    public static class MathEx
    {
        /// <summary>
        /// Wraps any value into 0..length-1: with length 4, 4 gives 0 and -1 gives 3.
        /// </summary>
        public static int Wrap(int value, int length)
        {
            return ((value % length) + length) % length;
        }
    }
}
