/*
 * Test API whose URL is a fixed local file and whose success and error handlers do nothing. OnGUI
 * draws a 100 by 100 button at (100, 100) that runs the request with encryption, header and
 * loading indicator on, no delay or forced retry, and null or empty values for the other
 * arguments.
 */
using UnityEngine;

public class NetworkAPI_Test : NetworkAPI_Base
{
    private const string URL = "file:///Users/y-talderix/test.txt";

    public NetworkAPI_Test(){}

    protected override string GetURL()
    {
        return URL;
    }

    protected override void OnSuccess(ResponseData resData)
    {

    }

    protected override void OnError(ResponseData resData)
    {

    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(100f, 100f, 100f, 100f), "Test"))
        {
            Run(null, 
                isEncrypt:true,
                token:null,
                userIdKey:null,
                isHeader:true,
                sessionIdKey:string.Empty,
                commandKey:null,
                header:null,
                isLoadingIndicatorEnable:true,
                isDelayStart:false,
                isForceRetry:false);
        }
    }
}
