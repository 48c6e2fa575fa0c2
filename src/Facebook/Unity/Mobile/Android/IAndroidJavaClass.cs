/*
 * Abstracts static Java method calls, with or without a typed return value.
 */
using UnityEngine;

namespace Facebook.Unity.Mobile.Android
{
	internal interface IAndroidJavaClass
	{
		T CallStatic<T> (string methodName);
		void CallStatic (string methodName, params object[] args);
	}
}
