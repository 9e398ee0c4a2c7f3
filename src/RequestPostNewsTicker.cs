/// <summary>
/// Posts one news item of this player for the others' tickers.
/// </summary>
public class RequestPostNewsTicker : RequestBase<ResponseBase> {
	public RequestPostNewsTicker(NewsItemData news)
		: base(HttpRequestType.POST, "/news", news) {
	}
}
