/*
 * Engine-wide services of the HTML engine; only logging is used, and it goes to the Unity console
 * at the matching level.
 */
using UnityEngine;

namespace HTMLEngine
{
    public static class HtEngine
    {
        public static void Log(HtLogLevel level, string message)
        {
            if (level == HtLogLevel.Error)
            {
                Debug.LogError(message);
            }
            else if (level == HtLogLevel.Warning)
            {
                Debug.LogWarning(message);
            }
            else
            {
                Debug.Log(message);
            }
        }
    }
}
