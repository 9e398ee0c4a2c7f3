// Stand-in for the Rcs SDK's analytics and ads services (Rcs.Analytics, Rcs.Ads): each logged event and each ads session started is recorded instead of sent.
using System.Collections.Generic;

namespace Rcs
{
	public class Analytics
	{
		public class LoggedEvent
		{
			public string AccountId;
			public string Name;
			public Dictionary<string, string> Parameters;
		}

		// Every event logged so far, oldest first.
		public static readonly List<LoggedEvent> Logged = new List<LoggedEvent>();

		Session m_session;

		public Analytics(Session session)
		{
			m_session = session;
		}

		public void Log(string name)
		{
			Log(name, new Dictionary<string, string>());
		}

		public void Log(string name, Dictionary<string, string> parameters)
		{
			Logged.Add(new LoggedEvent { AccountId = m_session == null ? null : m_session.GetAccountId(), Name = name, Parameters = new Dictionary<string, string>(parameters) });
		}

		public void Dispose()
		{
			m_session = null;
		}
	}

	public class Ads
	{
		// How many ads sessions have started.
		public static int SessionsStarted;

		public Ads(Session session)
		{
		}

		public void StartSession()
		{
			SessionsStarted++;
		}
	}
}
