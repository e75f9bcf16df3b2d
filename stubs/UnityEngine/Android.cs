// Stand-in for the Unity engine's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy) and the device behind it. There is no Java here: the Java classes the program
// calls are played by the small table in AndroidDevice. The account SDK is a sign-in service and
// not rebuilt: asked for a token it creates the LINK user when the device holds none and answers the
// device's token (kept in PlayerPrefs, as the device keeps it); connecting records that token for
// the provider account (outside the device, for this process), and a restore on any device answers
// it (cancelled when nothing was connected). The billing SDK answers unpaid: each listener the
// program hands over is answered on its failure path (restore finds nothing to restore), except
// the product listing, which answers the codes asked that the platform store sells (s_storePrices):
// listing is not paying.
// The app's registry values are kept in PlayerPrefs, as a device keeps them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string m_className;
		internal readonly List<object> m_list = new List<object>();

		public AndroidJavaObject(string className, params object[] args) : this(className) { AndroidDevice.Construct(this, args); }
		internal AndroidJavaObject(string className) { m_className = className; }

		public void Call(string methodName, params object[] args) { AndroidDevice.Invoke(this, methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return AndroidDevice.As<ReturnType>(AndroidDevice.Invoke(this, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { AndroidDevice.Invoke(this, methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return AndroidDevice.As<ReturnType>(AndroidDevice.Invoke(this, methodName, args)); }
		public FieldType Get<FieldType>(string fieldName) { return AndroidDevice.As<FieldType>(AndroidDevice.Field(this, fieldName)); }
		public FieldType GetStatic<FieldType>(string fieldName) { return AndroidDevice.As<FieldType>(AndroidDevice.Field(this, fieldName)); }
		public void Dispose() { }
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
		public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

		/// <summary>Called from the Java side: runs the C# method of that name, as Unity does.</summary>
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
			if (m == null) throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName);
			return m.Invoke(this, args) as AndroidJavaObject;
		}
	}

	/// <summary>The device: the Java classes the program calls, each method as the SDK behind it answers here.</summary>
	internal static class AndroidDevice
	{
		const string Auth = "com.aiming.link.auth.AimingLinkAuth", Purchase = "com.aiming.link.purchase.AimingLinkPurchase", Registry = "com.aiming.oshogatsu.Registory";
		const string Utility = "com.aiming.unity.LinkUtility";
		const string NotSignedIn = "ERROR_LINKUSER_NOT_FOUND", Unpaid = "ERROR_EXTERNAL_SERVICE_UNAVAILABLE";
		static AndroidJavaProxy s_buyListener;
		static readonly AndroidJavaObject s_activity = new AndroidJavaObject("android.app.Activity");
		static string s_providerToken;
		static string LinkAuthToken { get { return PlayerPrefs.GetString("LinkAuth.token", null); } }
		static bool s_debugEnabled;
		const string StoreProduct = "com.aiming.link.purchase.StoreProduct";
		static readonly string[] s_storeProductFields = { "productId", "price", "title", "description" };
		/// <summary>The platform store's products and their prices, as its console lists them (the game server stand-in's stone products).</summary>
		static readonly Dictionary<string, string> s_storePrices = new Dictionary<string, string> { { "stone_10", "¥120" }, { "stone_50", "¥600" } };

		internal static void Construct(AndroidJavaObject o, object[] args)
		{
			if (o.m_className != Registry && o.m_className != "java.util.ArrayList" && o.m_className != "android.app.Activity" && o.m_className != Utility)
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + o.m_className);
			if (o.m_className == Utility) o.m_list.AddRange(args);
		}

		internal static object Field(AndroidJavaObject o, string name)
		{
			if (o.m_className == "com.unity3d.player.UnityPlayer" && name == "currentActivity") return s_activity;
			if (o.m_className == StoreProduct && Array.IndexOf(s_storeProductFields, name) >= 0) return o.m_list[Array.IndexOf(s_storeProductFields, name)];
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + o.m_className + "." + name);
		}

		static object Answer(object[] args, string method, params object[] callbackArgs)
		{
			var listener = args.OfType<AndroidJavaProxy>().Last();
			listener.Invoke(method, callbackArgs);
			return null;
		}
		static AndroidJavaObject Enum(string name) { var e = new AndroidJavaObject("java.lang.Enum"); e.m_list.Add(name); return e; }
		static AndroidJavaProxy BuyListener()
		{
			if (s_buyListener == null) throw new AndroidJavaException("java.lang.IllegalStateException: AimingLinkPurchase not initialized");
			return s_buyListener;
		}
		static AndroidJavaObject List(params object[] items) { var l = new AndroidJavaObject("java.util.ArrayList"); l.m_list.AddRange(items); return l; }

		internal static object Invoke(AndroidJavaObject o, string method, object[] args)
		{
			switch (o.m_className + "#" + method)
			{
				case "android.util.Log#i": Debug.Log(args[0] + ": " + args[1]); return 0;
				case "com.solleren.link.common.SollerenLinkLogger#setDebugEnabled": s_debugEnabled = (bool)args[0]; return null;
				case "com.solleren.link.common.SollerenLinkLogger#isDebugEnabled": return s_debugEnabled;
				case "java.util.ArrayList#add": o.m_list.Add(args[0]); return true;
				case "java.util.ArrayList#size": return o.m_list.Count;
				case "java.util.ArrayList#get": return o.m_list[Convert.ToInt32(args[0])];

				case Registry + "#getLoginCode": return PlayerPrefs.GetString("Registory.loginCode", null);
				case Registry + "#getPassword": return PlayerPrefs.GetString("Registory.password", null);
				case Registry + "#getConfirmationCode": return PlayerPrefs.GetString("Registory.confirmationCode", null);
				case Registry + "#setLoginCode": PlayerPrefs.SetString("Registory.loginCode", (string)args[0]); return null;
				case Registry + "#setPassword": PlayerPrefs.SetString("Registory.password", (string)args[0]); return null;
				case Registry + "#setConfirmationCode": PlayerPrefs.SetString("Registory.confirmationCode", (string)args[0]); return null;
				case Registry + "#delete":
					foreach (string k in new[] { "loginCode", "password", "confirmationCode" }) PlayerPrefs.DeleteKey("Registory." + k);
					return null;
				case Registry + "#getAvailableMemory": return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false);
				case Registry + "#getNativeHeapAllocatedSize": return System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;
				case Registry + "#getRuntimeTotalMemory": return GC.GetGCMemoryInfo().HeapSizeBytes;
				case Registry + "#getRuntimeFreeMemory": return Math.Max(0L, GC.GetGCMemoryInfo().HeapSizeBytes - GC.GetTotalMemory(false));

				// Account SDK: the device's token, created with its LINK user when there is none.
				case Auth + "#getLinkAuthToken": return LinkAuthToken;
				case Auth + "#setLinkAuthToken":
					if (string.IsNullOrEmpty((string)args[1])) PlayerPrefs.DeleteKey("LinkAuth.token"); else PlayerPrefs.SetString("LinkAuth.token", (string)args[1]);
					return null;
				case Auth + "#requestLinkAuthToken":
					if (LinkAuthToken == null) PlayerPrefs.SetString("LinkAuth.token", Guid.NewGuid().ToString("N"));
					return Answer(args, "onSuccess", LinkAuthToken);
				case Auth + "#restoreLinkAuthToken":
					if (s_providerToken == null) return Answer(args, "onEndUi", Enum("CANCELED"), null);
					PlayerPrefs.SetString("LinkAuth.token", s_providerToken);
					return Answer(args, "onEndUi", Enum("SUCCESS"), s_providerToken);
				case Auth + "#connectLinkAuthToken": s_providerToken = LinkAuthToken; return Answer(args, "onEndUi");
				case Auth + "#deleteAccount": return Answer(args, "onFailure", Enum(NotSignedIn), "not signed in");
				case Auth + "#onResume":
				case Auth + "#onPause":
				case Auth + "#onActivityResult": return null;

				// Billing SDK: unpaid; nothing is bought, restored or consumed. Buy and restore
				// answer on the listener handed over at initialize. The listing answers the codes
				// asked that the store sells, at its price.
				case Purchase + "#initialize": s_buyListener = (AndroidJavaProxy)args[1]; return Answer(args, "onInitializeFailure", "billing not available");
				case Purchase + "#onActivityResult": return false;
				case Purchase + "#checkAvailableBySetting":
				case Purchase + "#checkAvailableByAge":
				case Purchase + "#inputAge": return Answer(args, "onResult", Enum(Unpaid));
				case Purchase + "#requestBirthDate": return Answer(args, "onFailure", Enum("ERROR_NOT_REGISTERED"), "no birth date");
				case Purchase + "#fetchStoreProducts":
					return Answer(args, "onSuccess", List(((AndroidJavaObject)args[1]).m_list.Cast<string>().Where(s_storePrices.ContainsKey).Select(code =>
					{
						var product = new AndroidJavaObject(StoreProduct);
						product.m_list.AddRange(new object[] { code, s_storePrices[code], code, code });
						return (object)product;
					}).ToArray()));
				case Purchase + "#buyProduct": return BuyListener().Invoke("onBuyFailure", new object[] { Enum(Unpaid), "billing not available" });
				case Purchase + "#restoreProducts": return BuyListener().Invoke("onRestoreFinished", new object[] { Enum("ERROR_NO_NEED_TO_RESTORE"), "", List(), List() });
				case Utility + "#forceConsumePurchasedItem": return o.m_list.OfType<AndroidJavaProxy>().Last().Invoke("onConsumeResult", new object[] { "", "FAIL" });
				case "android.app.Activity#runOnUiThread": ((AndroidJavaRunnable)args[0])(); return null;
				case "java.lang.Enum#toString": return o.m_list[0];
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + o.m_className + "." + method);
		}

		internal static T As<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T) return (T)value;
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}
}
