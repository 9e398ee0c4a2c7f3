using System.Collections.Generic;

/// <summary>
/// Answer to RequestNewsTicker: other players' news items.
/// </summary>
public class NewsTickerResponse : ResponseBase {
	public List<NewsItemData> tickers;
}
