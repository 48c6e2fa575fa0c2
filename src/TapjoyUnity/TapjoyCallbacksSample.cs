using System;
using UnityEngine;


namespace TapjoyUnity
{
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks	//	Sample class for callbacks.
	{
	    /// <summary>
	    /// An empty string means no user id is supplied.
	    /// </summary>
	    public override string GetFyberUserId() // ⇦ Prepare your user id to set to Fyber later
	    {
	        return String.Empty;
	    }
    }
}
