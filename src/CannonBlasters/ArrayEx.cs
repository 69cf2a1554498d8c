using CannonBlasters.Utils;

namespace CannonBlasters
{
    public static class ArrayEx
    {
        public static T PickElement<T>(this T[] array)
        {
            return array[UnityEngine.Random.Range(0, array.Length)];
        }

        /// <summary>
        /// The index wraps, so it may run past either end.
        /// </summary>
        public static T ElementAtCycled<T>(this T[] array, int index)
        {
            return array[MathEx.Wrap(index, array.Length)];
        }
    }
}
