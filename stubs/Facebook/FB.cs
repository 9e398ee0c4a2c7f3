// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB and its results): a sign-in for one local test user, whose graph data is a name, two friends (ids and names) and a blank picture.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public class AccessToken
	{
		const string TokenPrefix = "local-test-token-";

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(string userId, IEnumerable<string> permissions)
		{
			UserId = userId;
			TokenString = TokenPrefix + userId;
			Permissions = new List<string>(permissions);
		}

		// The user a token was issued to, or null for a token this stand-in did not issue; what a service checks a token against.
		internal static string UserIdOf(string tokenString)
		{
			return tokenString != null && tokenString.StartsWith(TokenPrefix) ? tokenString.Substring(TokenPrefix.Length) : null;
		}
	}

	public static class FB
	{
		// The local test user who signs in, and the user's friends by id.
		internal const string TestUserId = "100000000000001";
		internal const string TestUserName = "Local Test User";
		static readonly Dictionary<string, string> TestUserFriends = new Dictionary<string, string> { { "100000000000002", "Local Test Friend 1" }, { "100000000000003", "Local Test Friend 2" } };

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete)
		{
			// This calls back at once, with no app id and no platform setup, while the Facebook
			// SDK sets itself up first.
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		// Nothing to report to a local app.
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// No login dialog is shown and every requested permission is granted, so a login is
			// never cancelled or declined here, unlike with the Facebook SDK.
			AccessToken.CurrentAccessToken = new AccessToken(TestUserId, permissions ?? new string[0]);
			Result result = new Result(new Dictionary<string, object>
			{
				{ "user_id", TestUserId },
				{ "access_token", AccessToken.CurrentAccessToken.TokenString },
			});
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		// Answers "me?fields=...", "me/friends" and "{id}/picture?width=..&height=.." from the test user's data.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			string[] parts = query.TrimStart('/').Split(new[] { '?' }, 2);
			string path = parts[0];
			Dictionary<string, string> args = new Dictionary<string, string>();
			if (parts.Length > 1)
			{
				foreach (string pair in parts[1].Split('&'))
				{
					string[] kv = pair.Split(new[] { '=' }, 2);
					args[kv[0]] = kv.Length > 1 ? kv[1] : "";
				}
			}

			Result result;
			if (path.EndsWith("/picture"))
			{
				result = new Result(new Dictionary<string, object>());
				result.Texture = new Texture2D(Size(args, "width"), Size(args, "height"));
			}
			else if (!IsLoggedIn && (path == "me" || path.StartsWith("me/")))
				result = new Result("An active access token must be used to query information about the current user.");
			else if (path == "me")
				result = new Result(new Dictionary<string, object> { { "id", TestUserId }, { "name", TestUserName } });
			else if (path == "me/friends")
				result = new Result(new Dictionary<string, object>
				{
					{ "data", TestUserFriends.Select(f => (object)new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value } }).ToList() },
					{ "summary", new Dictionary<string, object> { { "total_count", TestUserFriends.Count } } },
				});
			else
				result = new Result("Unsupported get request: " + query);
			// The callback runs before API returns; the Facebook SDK answers later, once its
			// network request is done.
			if (callback != null)
				callback(result);
		}

		static int Size(Dictionary<string, string> args, string name)
		{
			string value;
			int size;
			return args.TryGetValue(name, out value) && int.TryParse(value, out size) ? size : 50;
		}

		class Result : IGraphResult, ILoginResult
		{
			public string Error { get; private set; }
			public IDictionary<string, object> ResultDictionary { get; private set; }
			public string RawResult { get; private set; }
			public bool Cancelled { get { return false; } }
			public Texture2D Texture { get; set; }

			public Result(Dictionary<string, object> answer)
			{
				ResultDictionary = answer;
				RawResult = JsonConvert.SerializeObject(answer);
			}

			public Result(string error)
			{
				Error = error;
				ResultDictionary = new Dictionary<string, object>();
				RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } });
			}
		}
	}
}
