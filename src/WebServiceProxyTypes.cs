#region Event

// WebServiceResponse handler
public delegate void WebServiceProxyResponse(object sender, WebServiceProxyResponseArgs e);

#endregion

#region Struct
public enum EnumWebServiceProxyAction // proxy initialization value is 0
{
    NONE,
    GET,
    POST
}

/// <summary>
/// Besides NONE, states run from IDLE and BUSY to COMPLETED, or end as TIMEOUT, ERROR, CANCELLED or
/// DISCONNECTED.
/// </summary>
public enum EnumWebServiceProxyState // state
{
    NONE,
    IDLE,
    BUSY,
    STARTED,
    COMPLETED,
    TIMEOUT,
    ERROR,
    CANCELLED,
	DISCONNECTED,
}
#endregion
