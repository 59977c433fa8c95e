using UnityEngine;


public class UDebug
{

    /// <summary>
    /// tag와 함께 Log
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="log"></param>
    public static void SL( string tag, object log)  
    {
        if (Debug.isDebugBuild || UContext.DEBUG)
        {
            Debug.Log("[" + tag + "]" + log );
        }
    }

    /// <summary>
    /// Log
    /// </summary>
    /// <param name="log"></param>
    public static void Log( object log)  
    {
        if (Debug.isDebugBuild || UContext.DEBUG)
        {
            Debug.Log( log.ToString() );
        }
    }

    /// <summary>
    /// tag와 함께 Log warnning
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="log"></param>
    public static void W( string tag, object log)  
    {
        if (Debug.isDebugBuild || UContext.DEBUG)
        {
            Debug.LogWarning("[" + tag + "]" + log );
        }
    }

    /// <summary>
    /// Log warnning
    /// </summary>
    /// <param name="log"></param>
    public static void LogWarning( object log)  
    {
        if (Debug.isDebugBuild || UContext.DEBUG)
        {
            Debug.LogWarning( log.ToString() );
        }
    }

    /// <summary>
    /// tag와 함께 Log Error
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="log"></param>
    public static void E( string tag, object log)  
    {
        if (Debug.isDebugBuild || UContext.DEBUG)
        {
            Debug.LogError("[" + tag + "]" + log );
        }
    }

    /// <summary>
    /// Log Error
    /// </summary>
    /// <param name="log"></param>
    public static void LogError( object log)  
    {
        if (Debug.isDebugBuild || UContext.DEBUG)
        {
            Debug.LogError( log.ToString() );
        }
    }
}
