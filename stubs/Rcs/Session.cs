// Stand-in for the Rcs SDK's identity service (Rcs.Session, Player, network credentials): accounts with refresh tokens and linked Facebook users, kept in a small json file under the persistent data path so that a restart can restore them.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Rcs
{
	public enum NetworkProvider { ProviderFacebook }

	public class IdentitySessionParameters
	{
		public string ClientId;
		public string ClientSecret;
		public string ClientVersion;
		public string ServerUrl;
		public string DistributionChannel;
	}

	public class NetworkCredentials
	{
		readonly string m_token;

		internal NetworkCredentials(NetworkProvider provider, string token)
		{
			Provider = provider;
			m_token = token;
		}

		internal NetworkProvider Provider { get; private set; }

		// The Facebook user the token was issued to, as the service checks it; null for a token Facebook did not issue.
		internal string UserId { get { return Facebook.Unity.AccessToken.UserIdOf(m_token); } }

		// The form the credentials can be stored in and built again from.
		public string GetCredentials() { return m_token; }
	}

	public static class FacebookNetworkCredentialsBuilder
	{
		public static NetworkCredentials Create(string accessToken) { return new NetworkCredentials(NetworkProvider.ProviderFacebook, accessToken); }
	}

	public class Session
	{
		public enum ErrorCode { InvalidCredentials, InvalidRefreshToken, AccountNotFound }

		public delegate void FailureCallback(ErrorCode error);

		Account m_account;
		string m_accessToken;
		bool m_disposed;

		public Session(IdentitySessionParameters parameters)
		{
		}

		// Makes a new account and signs in to it.
		public void RegisterPlayer(Action onSuccess, FailureCallback onFailure)
		{
			Answer(() =>
			{
				List<Account> accounts = Account.LoadAll();
				Account account = new Account { AccountId = Account.NewId(), PlayerId = Account.NewId(), RefreshToken = Account.NewId() };
				accounts.Add(account);
				Account.SaveAll(accounts);
				SignIn(account);
				return null;
			}, onSuccess, onFailure);
		}

		// Signs in to the account that was given this refresh token.
		public void Restore(string refreshToken, Action onSuccess, FailureCallback onFailure)
		{
			Answer(() =>
			{
				Account account = Account.LoadAll().Find(a => a.RefreshToken == refreshToken);
				if (account == null)
					return ErrorCode.InvalidRefreshToken;
				SignIn(account);
				return null;
			}, onSuccess, onFailure);
		}

		// Signs in to the account that the credentials' network user is linked to.
		public void Login(NetworkCredentials credentials, Action onSuccess, FailureCallback onFailure)
		{
			Answer(() =>
			{
				string userId = credentials.UserId;
				if (userId == null)
					return ErrorCode.InvalidCredentials;
				Account account = Account.LoadAll().Find(a => a.LinkedUser(credentials.Provider) == userId);
				if (account == null)
					return ErrorCode.AccountNotFound;
				SignIn(account);
				return null;
			}, onSuccess, onFailure);
		}

		// Null until signed in.
		public Player GetCurrentPlayer() { return m_account == null ? null : new Player(m_account.AccountId, m_account.PlayerId); }

		public string GetAccountId() { return m_account == null ? null : m_account.AccountId; }

		public string GetRefreshToken() { return m_account == null ? null : m_account.RefreshToken; }

		// Empty until signed in; a new one at each sign-in.
		public string GetAccessTokenString() { return m_accessToken ?? string.Empty; }

		// Signs out; answers still on their way are dropped.
		public void Dispose()
		{
			m_disposed = true;
			m_account = null;
			m_accessToken = null;
		}

		void SignIn(Account account)
		{
			m_account = account;
			m_accessToken = Account.NewId();
		}

		// work gives null on success or the error; it and the callback run when the SDK is pumped.
		void Answer(Func<ErrorCode?> work, Action onSuccess, FailureCallback onFailure)
		{
			Application.Answer(() =>
			{
				if (m_disposed)
					return;
				ErrorCode? error = work();
				if (error == null)
					onSuccess();
				else
					onFailure(error.Value);
			});
		}
	}

	public class Player
	{
		public enum ErrorCode { InvalidCredentials, NetworkInUse, NetworkNotLinked }

		public delegate void FailureCallback(ErrorCode error);

		readonly string m_accountId;
		readonly string m_playerId;

		internal Player(string accountId, string playerId)
		{
			m_accountId = accountId;
			m_playerId = playerId;
		}

		public string GetPlayerId() { return m_playerId; }

		// Each linked network with the id of its user.
		public Dictionary<NetworkProvider, string> GetNetworks()
		{
			return new Dictionary<NetworkProvider, string>(Account.LoadAll().Find(a => a.AccountId == m_accountId).Networks);
		}

		// Links the credentials' user, unless that user is linked to another account or this account has another user of that network.
		public void AddNetwork(NetworkCredentials credentials, Action onSuccess, FailureCallback onFailure)
		{
			Answer(accounts =>
			{
				string userId = credentials.UserId;
				if (userId == null)
					return ErrorCode.InvalidCredentials;
				Account owner = accounts.Find(a => a.LinkedUser(credentials.Provider) == userId);
				Account account = accounts.Find(a => a.AccountId == m_accountId);
				string linked = account.LinkedUser(credentials.Provider);
				if ((owner != null && owner != account) || (linked != null && linked != userId))
					return ErrorCode.NetworkInUse;
				account.Networks[credentials.Provider] = userId;
				return null;
			}, onSuccess, onFailure);
		}

		public void RemoveNetwork(NetworkProvider provider, Action onSuccess, FailureCallback onFailure)
		{
			Answer(accounts =>
			{
				if (!accounts.Find(a => a.AccountId == m_accountId).Networks.Remove(provider))
					return ErrorCode.NetworkNotLinked;
				return null;
			}, onSuccess, onFailure);
		}

		// change gives null on success (the accounts are then saved) or the error; it and the callback run when the SDK is pumped.
		static void Answer(Func<List<Account>, ErrorCode?> change, Action onSuccess, FailureCallback onFailure)
		{
			Application.Answer(() =>
			{
				List<Account> accounts = Account.LoadAll();
				ErrorCode? error = change(accounts);
				if (error == null)
				{
					Account.SaveAll(accounts);
					onSuccess();
				}
				else
					onFailure(error.Value);
			});
		}
	}

	// One account of the identity service, as kept in its file.
	internal class Account
	{
		public string AccountId;
		public string PlayerId;
		public string RefreshToken;
		public Dictionary<NetworkProvider, string> Networks = new Dictionary<NetworkProvider, string>();

		static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "rcs_identity.json"); } }

		public string LinkedUser(NetworkProvider provider)
		{
			string userId;
			return Networks.TryGetValue(provider, out userId) ? userId : null;
		}

		public static string NewId() { return Guid.NewGuid().ToString("N"); }

		public static List<Account> LoadAll()
		{
			return File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(FilePath)) : new List<Account>();
		}

		public static void SaveAll(List<Account> accounts)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(accounts, Formatting.Indented));
		}
	}
}
