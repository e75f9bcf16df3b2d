using System;

namespace Belterio.Serialization
{
	/// <summary>
	/// シリアライズ時に必要な情報をつけることが出来るアトリビュートです。
	/// </summary>
	[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class SerializeInfoAttribute  : Attribute
	{
		/// <summary>
		/// With this overload Optional stays false. Only one per member is allowed, and derived
		/// members inherit it.
		/// </summary>
		public SerializeInfoAttribute (string key)
		{
			this.Key = key;
		}

		public SerializeInfoAttribute (string key, bool optional)
		{
			this.Key = key;
			this.Optional = optional;
		}

		/// <summary>
		/// The named form the response classes use: a member that is neither a must nor required is
		/// optional.
		/// </summary>
		public SerializeInfoAttribute (string key, bool isMust = false, bool isRequired = false, bool isModel = false)
		{
			this.Key = key;
			this.Optional = !(isMust || isRequired);
		}

		public string Key { get; private set; }

		public string Method { get; private set; }

		public bool Optional { get; private set; }
	}
}
