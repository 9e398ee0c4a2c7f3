/// <summary>
/// Asks for at most count news items with an id above lastSeen.
/// </summary>
public class RequestNewsTicker : RequestBase<NewsTickerResponse> {
	public RequestNewsTicker(long lastSeen, int count)
		: base(HttpRequestType.GET, "/news?after=" + lastSeen + "&count=" + count) {
	}
}
