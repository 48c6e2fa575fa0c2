// Stand-in for Unity's UnityEngine.Serialization (FormerlySerializedAs) and for the namespaces the game only names
// in using directives (UnityEngine.Networking, UnityEngine.U2D, UnityEngine.Assertions): each of those holds one
// internal marker so that the namespace exists.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; }
	}
}

namespace UnityEngine.Networking { static class NamespaceMarker { } }
namespace UnityEngine.U2D { static class NamespaceMarker { } }
namespace UnityEngine.Assertions { static class NamespaceMarker { } }
