using System;
using UnityEngine;

/// <summary>
/// What OnCompleted hands its handlers: the finished request and the proxy's final state.
/// </summary>
public class WebServiceProxyResponseArgs : EventArgs
{
    public WWW Response { get; private set; }
    public EnumWebServiceProxyState State { get; private set; }

    public WebServiceProxyResponseArgs(WWW response, EnumWebServiceProxyState state)
    {
        Response = response;
        State = state;
    }
}
