/*
 * Extension methods that convert IJSONable objects to JSON and JSON strings back to typed objects
 * through Prime31's Json class.
 */
using Prime31;
using UnityEngine;

namespace CannonBlasters.Data
{
    public static class IJSONableEx
    {
        public static string ToJSON<T>(this IJSONable<T> obj) where T : new()
        {
            return Json.encode(obj);
        }

        public static T FromJSON<T>(this string json) where T : new()
        {
            return Json.decode<T>(json, null);
        }
    }
}
