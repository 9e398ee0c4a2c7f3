/*
 * Debug panel for server-side PvP events and groups. Each button handler reads the Id or Score
 * input, builds a request, writes a pending message to Response and submits the request through
 * the GameClient singleton together with this panel's GameObject. The callback then replaces
 * Response with the result or with a fixed failure text.
 */
using TMPro;
using UnityEngine;
using SYRIVO.GameShared;

#pragma warning disable 0649

public class PvPCheatMenu : MonoBehaviour
{
	public TMP_InputField Id;
	public TMP_InputField Score;
	public TextMeshProUGUI Response;

	/// <summary>
	/// Every handler reports through this one label, so each new message replaces the previous one.
	/// </summary>
	private void Msg(string message)
	{
		Response.text = message;
	}

	void Start()
	{
	}

	public void GetEventList()
	{
		var request = new RequestPvPEventGetAll();
		Msg("Fetching events...");
		SingletonBehaviour<GameClient>.Instance.Submit<PvPEventList>(gameObject, request, delegate (GameRequestError error, PvPEventList list)
		{
			if (error == GameRequestError.NONE)
			{
				string res = string.Empty;
				// Builds one line per event in the form id:name type start-end; for example, id 3,
				// name Cup, start 100 and end 200 give "3:Cup <type> 100-200". An empty list
				// leaves Response blank.
				foreach (PvPEvent e in list.PVPEvents)
				{
					res += string.Format("{0}:{1} {2} {3}-{4}\n", e.id, e.name, e.type, e.start, e.end);
				}
				Msg(res);
			}
			else
			{
				Msg("Error fetching events");
			}
		});
	}

	public void EventJoin()
	{
		// Id.text must parse as an integer; parsing happens before the pending message is set, so
		// bad input leaves the previous response on screen.
		var request = new RequestPvPEventPost(int.Parse(Id.text));
		Msg("Joining event...");
		SingletonBehaviour<GameClient>.Instance.Submit<PvPEventJoinResponse>(gameObject, request, delegate (GameRequestError error, PvPEventJoinResponse response)
		{
			if (error == GameRequestError.NONE)
			{
				Msg(JsonUtility.ToJson(response.group));
			}
			else
			{
				Msg("Join failed");
			}
		});
	}

	public void EventQuery()
	{
		var request = new RequestPvPEventGet(int.Parse(Id.text));
		Msg("Querying event...");
		SingletonBehaviour<GameClient>.Instance.Submit<PvPEvent>(gameObject, request, delegate (GameRequestError error, PvPEvent response)
		{
			if (error == GameRequestError.NONE)
			{
				Msg(JsonUtility.ToJson(response));
			}
			else
			{
				Msg("Query failed");
			}
		});
	}

	public void GroupQuery()
	{
		var request = new RequestPvPGroupGet(int.Parse(Id.text));
		Msg("Querying group...");
		SingletonBehaviour<GameClient>.Instance.Submit<PvPGroup>(gameObject, request, delegate (GameRequestError error, PvPGroup response)
		{
			if (error == GameRequestError.NONE)
			{
				Msg(JsonUtil.Encode(response));
			}
			else
			{
				Msg("Query failed");
			}
		});
	}

	public void GroupScore()
	{
		// The score entry carries the Score field as Value, the current epoch seconds as Timestamp
		// and an unclaimed reward flag; both Score and Id must parse as numbers before anything is
		// sent.
		var score = new PvPGroupData();
		score.Value = long.Parse(Score.text);
		score.Timestamp = TimeUtility.EpochSeconds();
		score.RewardClaimed = false;
		var request = new RequestPvPGroupPost(int.Parse(Id.text), score);
		Msg("Posting score to group...");
		SingletonBehaviour<GameClient>.Instance.Submit<EmptyResponse>(gameObject, request, delegate (GameRequestError error, EmptyResponse response)
		{
			if (error == GameRequestError.NONE)
			{
				Msg("Success");
			}
			else
			{
				Msg("Score post failed");
			}
		});
	}

	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Destroy(gameObject);
	}


}
