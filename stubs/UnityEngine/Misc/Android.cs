// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): there is no Java VM, so each call is
// logged and answers the default value, or another inert Java object where one is asked for.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; Log("new", args); }

		void Log(string member, object[] args) { Debug.Log("[Java bridge, no VM] " + className + "." + member + "(" + args.Length + " args)"); }

		T Answer<T>(string member, object[] args)
		{
			Log(member, args);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default(T);
		}

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, Array.Empty<object>()); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
