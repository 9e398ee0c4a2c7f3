using System.Text;
using SYRIVO.GameShared;

/// <summary>
/// A game-server request: its method, its path on the selected server and, for a POST, the JSON
/// body. GameClient runs it and stores the answer or the error here; until then ErrorCode is
/// ServerError, so a request that got no usable answer never reads as a success.
/// </summary>
public class RequestBase<T> {

	readonly string m_path;

	/// <summary>
	/// A POST without a body sends an empty JSON object, since a request without post data goes out
	/// as a GET.
	/// </summary>
	protected RequestBase(HttpRequestType type, string path, object body = null) {
		Type = type;
		m_path = path;
		if (type == HttpRequestType.POST) {
			PostData = Encoding.UTF8.GetBytes(body != null ? JsonUtil.Encode(body) : "{}");
		}
		ErrorCode = GameRequestError.ServerError;
		ErrorMessage = "No response";
	}

	public HttpRequestType Type { get; private set; }

	public string Url {
		get { return SingletonBehaviour<GameClient>.Instance.GameServerUrl + m_path; }
	}

	public byte[] PostData { get; private set; }

	public T Response { get; private set; }

	public GameRequestError ErrorCode { get; private set; }

	public string ErrorMessage { get; private set; }

	public void SetErrorCode(GameRequestError errorCode, string message) {
		ErrorCode = errorCode;
		ErrorMessage = message;
	}

	public void SetResponseData(T data) {
		Response = data;
		ErrorCode = GameRequestError.NoError;
		ErrorMessage = null;
	}
}
