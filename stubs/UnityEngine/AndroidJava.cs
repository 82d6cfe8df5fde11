// Stand-in for the Unity engine: AndroidJavaObject / AndroidJavaClass, the bridge to the phone's Java side.
// There is no Java runtime here; the bridge answers as a phone with only this game installed: the player's activity,
// its package manager (which finds no launch intent for another package), intents and URIs that keep what is set on
// them, and startActivity, which logs the intent it would start. Any other member throws, as a missing Java method does.
using System;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		string m_Action;
		string m_Data;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		public void Dispose() { }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)InvokeStatic(methodName, args); }
		public T GetStatic<T>(string fieldName) { return (T)GetStaticField(fieldName); }

		object Invoke(string methodName, object[] args)
		{
			switch (m_ClassName + "." + methodName)
			{
				case "android.app.Activity.getPackageManager":
					return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getLaunchIntentForPackage":
					return null;	// 他のアプリは入っていない
				case "android.content.Intent.setAction":
					m_Action = (string)args[0];
					return this;
				case "android.content.Intent.setData":
					m_Data = ((AndroidJavaObject)args[0]).m_Data;
					return this;
				case "android.app.Activity.startActivity":
					AndroidJavaObject intent = (AndroidJavaObject)args[0];
					Debug.Log("startActivity: " + intent.m_Action + " " + intent.m_Data);
					return null;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + m_ClassName);
		}

		object InvokeStatic(string methodName, object[] args)
		{
			if (m_ClassName == "android.net.Uri" && methodName == "parse") return new AndroidJavaObject("android.net.Uri") { m_Data = (string)args[0] };
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + methodName + " in " + m_ClassName);
		}

		object GetStaticField(string fieldName)
		{
			if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return new AndroidJavaObject("android.app.Activity");
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + m_ClassName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
