// Stand-in for the game server's sign-in endpoints: destination info, login (which creates the
// account when the client sends no login code), constants, account link, refresh and the server
// clock. Accounts live in memory for the server's lifetime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

public partial class GameServer
{
	class User
	{
		public string LoginCode;
		public string Password;
		public string ConfirmationCode;
		public string FriendCode;
		public string Hashkey;
		public string LinkAuthToken;
		public int FreeStone;
	}

	readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
	List<KeyValuePair<string, string>> m_constants;

	void AddSignInHandlers()
	{
		Handle("destination/info", DestinationInfo);
		Handle("login", Login);
		Handle("constant/list", ConstantList);
		Handle("user/register_link", RegisterLink);
		Handle("user/register_device", RegisterDevice);
		Handle("refresh", Refresh);
		Handle("unix_time", request => new Dictionary<string, object> { { "unix_time", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() } });
	}

	/// <summary>The API and the asset bundles are served under the host the client asked for.</summary>
	object DestinationInfo(Request request)
	{
		string platform = request.String("platform");
		if (platform != Constant("platforms.android") && platform != Constant("platforms.ios"))
		{
			// 1: invalid_platform, a code the client treats as fatal.
			throw new ApiError(1, "invalid platform");
		}
		return new Dictionary<string, object>
		{
			{ "api_url", request.Host },
			{ "asset_bundle_url", request.Host + "/assetbundle" },
		};
	}

	/// <summary>
	/// With no login code the account is created and its password returned once; each login gives a
	/// new hash key, which the client combines with the password for X-OSG-HASH.
	/// </summary>
	object Login(Request request)
	{
		string loginCode = request.Header("X-OSG-LOGIN-CODE");
		User user;
		bool created = string.IsNullOrEmpty(loginCode);
		if (created)
		{
			user = new User();
			user.LoginCode = NewCode(16);
			user.Password = NewCode(16);
			user.ConfirmationCode = NewCode(8);
			user.FriendCode = (100000000 + m_users.Count + 1).ToString();
			m_users[user.LoginCode] = user;
		}
		else if (!m_users.TryGetValue(loginCode, out user))
		{
			throw new ApiError(ErrorCode("user_not_found"), "user not found");
		}
		user.Hashkey = NewCode(16);
		PlayerOf(user.FriendCode).LatestLoggedInAt = Now();

		var response = new Dictionary<string, object>
		{
			{ "hashkey", user.Hashkey },
			{ "confirmation_code", user.ConfirmationCode },
			{ "login_code", user.LoginCode },
			{ "friend_code", user.FriendCode },
			{ "response_cache", ResponseCache(user.LoginCode) },
		};
		if (created)
		{
			response["password"] = user.Password;
		}
		return response;
	}

	object ConstantList(Request request)
	{
		var integers = new List<object>();
		var strings = new List<object>();
		foreach (var constant in Constants())
		{
			int value;
			if (constant.Key.StartsWith("i:") && int.TryParse(constant.Value, out value))
				integers.Add(new Dictionary<string, object> { { "key", constant.Key.Substring(2) }, { "value", value } });
			else if (constant.Key.StartsWith("s:"))
				strings.Add(new Dictionary<string, object> { { "key", constant.Key.Substring(2) }, { "value", constant.Value } });
		}
		return new Dictionary<string, object> { { "integers", integers }, { "strings", strings } };
	}

	/// <summary>Ties the account link token to the signed-in account.</summary>
	object RegisterLink(Request request)
	{
		User user = SignedInUser(request);
		user.LinkAuthToken = request.String("link_auth_token");
		return new Dictionary<string, object>();
	}

	/// <summary>Hands the account tied to a link token to a new device.</summary>
	object RegisterDevice(Request request)
	{
		string token = request.String("link_auth_token");
		foreach (User user in m_users.Values)
		{
			if (!string.IsNullOrEmpty(token) && user.LinkAuthToken == token)
			{
				return new Dictionary<string, object>
				{
					{ "login_code", user.LoginCode },
					{ "password", user.Password },
					{ "confirmation_code", user.ConfirmationCode },
				};
			}
		}
		throw new ApiError(ErrorCode("link_account_not_found"), "link account not found");
	}

	object Refresh(Request request)
	{
		User user = SignedInUser(request);
		return new Dictionary<string, object>
		{
			{ "stones", new Dictionary<string, object> { { "free_stone", user.FreeStone }, { "charged_stones", new List<object>() } } },
		};
	}

	User SignedInUser(Request request)
	{
		User user;
		string loginCode = request.Header("X-OSG-LOGIN-CODE");
		if (loginCode == null || !m_users.TryGetValue(loginCode, out user))
		{
			throw new ApiError(ErrorCode("user_not_found"), "user not found");
		}
		return user;
	}

	static string NewCode(int length)
	{
		const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
		var code = new char[length];
		for (int i = 0; i < length; i++) code[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
		return new string(code);
	}

	/// <summary>The server's constants (constants.tsv: kind, key, value), also sent by constant/list.</summary>
	List<KeyValuePair<string, string>> Constants()
	{
		if (m_constants == null)
		{
			m_constants = new List<KeyValuePair<string, string>>();
			using (var reader = new StreamReader(typeof(GameServer).Assembly.GetManifestResourceStream("GameServer.constants.tsv")))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] cols = line.Split('\t');
					if (cols.Length == 3) m_constants.Add(new KeyValuePair<string, string>(cols[0] + ":" + cols[1], cols[2]));
				}
			}
		}
		return m_constants;
	}

	string Constant(string key)
	{
		foreach (var constant in Constants())
		{
			if (constant.Key.Substring(2) == key) return constant.Value;
		}
		return null;
	}

	int ErrorCode(string name)
	{
		return int.Parse(Constant("error_code." + name));
	}
}
