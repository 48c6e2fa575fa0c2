// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): with no push service there is no token and no
// message, so these events are never raised; subscribing is logged.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add { Debug.Log("[Messaging] token listener added"); }
			remove { }
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add { Debug.Log("[Messaging] message listener added"); }
			remove { }
		}
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; }
	}

	public sealed class FirebaseMessage
	{
		public string From { get; }
	}
}
