/*
 * Collects news ticker items from the game server for display and posts the local player's own
 * milestones to it. OnEnable loads the items already read from a JSON cache and subscribes to
 * progress events, and purchases or upgrades that pass a threshold become posts through PostNews.
 * FetchNews first saves the cache, then replaces Incoming with unread server items, which callers
 * drain with the Pop methods. SaveCache and UpdateLastSeenTimestamp keep GameProgress.LastNewsSeen
 * and the cache in step, so items already shown are filtered out on the next fetch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SYRIVO.GameShared;

public class NewsHandler : SingletonBehaviour<NewsHandler> {

    /// <summary>
    /// Items queued locally by Add and PostNews; recreated empty on each OnEnable.
    /// </summary>
    List<NewsItemData> m_outgoing;
    /// <summary>
    /// Null until the first FetchNews. Each fetch then sets a fresh list, which stays empty until
    /// the server reply arrives.
    /// </summary>
    public List<NewsItemData> Incoming { get; private set; }

    public GameObject NewsTicker;

    /// <summary>
    /// Items already shown, keyed by id so duplicates collapse. It is rebuilt from the cache file
    /// and used to skip those ids when a fetch returns them.
    /// </summary>
    Dictionary<long, NewsItemData> m_readNews;

    /// <summary>
    /// Set by FetchNews and cleared in its callback, so a FetchNews call made while a request is in
    /// flight is ignored.
    /// </summary>
    private bool m_fetching;

    const string NEWS_CACHE = "news_cache.json";

    /// <summary>
    /// Rebuilds the read set from a list. A null list (missing or unreadable cache) yields an empty
    /// set, and a later item with the same id replaces the earlier one.
    /// </summary>
    void ConvertCache(List<NewsItemData> news) {
        m_readNews = new Dictionary<long, NewsItemData>();
        if (news != null) {
            foreach (var n in news)
                m_readNews[n.id] = n;
        }
    }

    void OnEnable() {
        List<NewsItemData> cached;
        // Any load failure is treated as no cache, so a corrupt file just means nothing counts as
        // read.
        try {
            cached = JsonUtil.Load<List<NewsItemData>>(NEWS_CACHE);
        } catch (Exception) {
            cached = null;
        }
        ConvertCache(cached);

        m_outgoing = new List<NewsItemData>();

        // SaveCache runs on every progress save, which also moves LastNewsSeen forward.
        GameProgress.OnSaveProgress += SaveCache;
        GameProgress.OnPurchaseBusiness += OnBusinessPurchase;
        GameProgress.OnUpgradeBusiness += OnBusinessUpgrade;
        GameProgress.OnPurchaseMarket += OnPurchaseMarket;
    }

    void OnDisable() {
        GameProgress.OnPurchaseBusiness -= OnBusinessPurchase;
        GameProgress.OnUpgradeBusiness -= OnBusinessUpgrade;
        GameProgress.OnPurchaseMarket -= OnPurchaseMarket;
        GameProgress.OnSaveProgress -= SaveCache;
    }

    /// <summary>
    /// Moves LastNewsSeen first, then keeps only read items newer than it. Example: Incoming starts
    /// at id 10 and id 11 was read, so LastNewsSeen becomes 9 and the cache keeps {11}, which the
    /// next fetch then skips. With no pending news an empty cache is written, and m_readNews is
    /// left as it is.
    /// </summary>
    void SaveCache() {
        UpdateLastSeenTimestamp();
        if (HasNews) {
            var toSave = new List<NewsItemData>();
            foreach (var n in m_readNews) {
                if (n.Value.id > GameProgress.Current.LastNewsSeen)
                    toSave.Add(n.Value);
            }
            JsonUtil.Save(toSave, NEWS_CACHE);
            ConvertCache(toSave);
        } else {
            JsonUtil.Save(new List<NewsItemData>(), NEWS_CACHE);
        }
    }


    public void Add(NewsItemData n) {
        m_outgoing.Add(n);
    }

    public bool HasNews {
        get {
            return Incoming != null && Incoming.Count > 0;
        }
    }

    /// <summary>
    /// Returns the front item, or null when there is none. Unlike PopRandomPlayerNews, it does not
    /// mark the item read.
    /// </summary>
    public NewsItemData PopOldestNews() {
        NewsItemData news = null;
        if (HasNews) {
            news = Incoming[0];
            Incoming.RemoveAt(0);
        }
        return news;
    }

    public NewsItemData PopRandomPlayerNews() {
        // Pop news randomly only giving one update per player

        if (Incoming.Count == 0)
            return null;

        // Maps each uid to the index of its first item in Incoming, so each player offers only its
        // earliest pending item. Example: uids A, B, A at indices 0, 1, 2 give A→0 and B→1.
        var playerToNews = new Dictionary<string, int>();

        for (int i=0; i<Incoming.Count; ++i) {
            var n = Incoming[i];
            if (!playerToNews.ContainsKey(n.uid)) {
                playerToNews[n.uid] = i;
            }
        }

        var playerUids = new List<string>(playerToNews.Keys);

        // The integer overload of Range excludes the upper bound, so every player index can be
        // picked and none is out of range.
        var playerIndex = UnityEngine.Random.Range(0, playerToNews.Count);
        var uid = playerUids[playerIndex];

        var newsIndex = playerToNews[uid];
        var news = Incoming[newsIndex];
        Incoming.RemoveAt(newsIndex);
        // Recording the item as read keeps it in the cache, so a later fetch does not show it
        // again.
        SetNewsAsRead(news);
        return news;
     }

    void SetNewsAsRead(NewsItemData newsItem) {
        m_readNews[newsItem.id] = newsItem;
    }

    /// <summary>
    /// Saving first fixes LastNewsSeen for the request. Clearing Incoming before the reply means
    /// HasNews is false until the callback fills it.
    /// </summary>
    public void FetchNews() {
        if (m_fetching)
            return;
        m_fetching = true;

        SaveCache();

        var req = new RequestNewsTicker(GameProgress.Current.LastNewsSeen, 100);
        Incoming = new List<NewsItemData>();
        GameClient.Instance.Submit<NewsTickerResponse>(gameObject, req,
            (error, response) => {
                m_fetching = false;
                if (error == GameRequestError.OK) {
                    foreach (var n in response.tickers) {
                        // Items already read are skipped, so only items not yet shown are queued.
                        if (!m_readNews.ContainsKey(n.id)) {
                            Incoming.Add(n);
                        }
                    }
                } else {
                    // On failure Incoming stays empty and m_fetching is already cleared, so the
                    // next FetchNews call can retry.
                    Debug.LogError("Unable to fetch news: " + response);
                }
            }
        );
    }

    /// <summary>
    /// With pending news, the point is set to one below the front item so that item is requested
    /// again next time; for example, front id 42 gives 41. Otherwise it advances to the highest
    /// read id and never moves backwards.
    /// </summary>
    void UpdateLastSeenTimestamp() {
        if (HasNews) {
            GameProgress.Current.LastNewsSeen = Incoming[0].id-1;
        } else {
            var lastSeen = GameProgress.Current.LastNewsSeen;
            if (m_readNews != null) {
                foreach (var n in m_readNews.Values) {
                    if (n.id > lastSeen)
                        lastSeen = n.id;
                }
            }
            GameProgress.Current.LastNewsSeen = lastSeen;
        }
    }


    private void OnBusinessPurchase(BusinessData business) {
        // Only businesses whose model Order exceeds 3 are announced.
        if (Economy.Model.GetBusiness(business).Order > 3) {
            PostNews(new BusinessPurchaseNews(business));
        }
    }

    private void OnBusinessUpgrade(BusinessData business) {
        // Announces every tenth level from 30 on: 30 and 40 post, while 35 and 20 do not.
        if (business.Level % 10 == 0 && business.Level >= 30) {
            PostNews(new BusinessUpgradeNews(business));
        }
    }

    private void OnPurchaseMarket(AreaData area) {
        PostNews(new MarketPurchaseNews(area.Code));
    }

    /// <summary>
    /// Stamps the descriptor with the local player's name, UID and current epoch seconds, then
    /// submits it. A failed post is only logged, not retried.
    /// </summary>
    public void PostNews(NewsDescriptor d) {
        var news = new NewsItemData(d);
        m_outgoing.Add(news);

        Logging.Log("News item: " + JsonUtility.ToJson(news));
        Logging.Log("News description :" + news.GetDescription());

        GameClient.Instance.Submit<ResponseBase>(gameObject, new RequestPostNewsTicker(news),
          (error, response) => {
              if (error != GameRequestError.OK) {
                  Debug.LogWarning("Failed to post news: " + news);
              }
          }
      );

    }
}

/// <summary>
/// Serializable record used both for ticker items from the server and for outgoing posts; body
/// holds the JSON details of the descriptor named by type.
/// </summary>
public class NewsItemData {

    public long id;
    public string type;
    public string body;
    public long timestamp;
    public string from;
    public string uid;


    public NewsItemData() { }

    /// <summary>
    /// id is left at its default here.
    /// </summary>
    public NewsItemData(NewsDescriptor d) {
        this.type = d.Type;
        this.body = d.Body;
        
        this.timestamp = TimeUtility.EpochSeconds();
        this.from = GameProgress.Current.Name;
        this.uid = GameProgress.Current.UID;
    }

    /// <summary>
    /// Rebuilds a descriptor from type, which must equal a descriptor class name as produced by
    /// NewsTemplate.Type, and reads its Description. Any other type gets the fixed fallback text.
    /// </summary>
    public string GetDescription() {
        NewsDescriptor d = null;
        switch (type) {
            case "BusinessPurchaseNews":
                d = new BusinessPurchaseNews(this);
                break;
            case "BusinessUpgradeNews":
                d = new BusinessUpgradeNews(this);
                break;
            case "MarketPurchaseNews":
                d = new MarketPurchaseNews(this);
                break;
            case "StealingNews":
                d = new StealingNews(this);
                break;
         }

        if (d != null)
            return d.Description;

        return "Illegible news, perhaps you should upgrade BusinessTime";
    }

}

/// <summary>
/// Base for descriptors whose details of type T round-trip through JsonUtility: Body serializes
/// m_details, and the item constructors parse it back.
/// </summary>
public abstract class NewsTemplate<T> : NewsDescriptor {

    public abstract string Description { get; }

    protected T m_details;
    protected NewsItemData m_item;

    /// <summary>
    /// Parses the details from the given content instead of the item's body.
    /// </summary>
    public NewsTemplate(NewsItemData item, string content) {
        m_item = item;
        m_details = JsonUtility.FromJson<T>(content);
    }

    public NewsTemplate(NewsItemData item) {
        m_item = item;
        m_details = JsonUtility.FromJson<T>(item.body);
    }

    /// <summary>
    /// Leaves m_item and m_details unset; subclasses such as StealingNews fill m_details
    /// themselves.
    /// </summary>
    public NewsTemplate() {}

    public string Body {
        get {
            return JsonUtility.ToJson(m_details);
        }
    }

    public string Type {
        get {
            // The runtime class name, e.g. StealingNews, which is the key GetDescription switches
            // on.
            return GetType().Name;
        }
    }
 
}

public class StealingNews : NewsTemplate<StealingNews.Details> {
    
    /// <summary>
    /// Builds the details for posting from a steal target. m_item stays unset here, and Description
    /// reads the sender from m_item, so Description needs the item-based constructor.
    /// </summary>
    public StealingNews(StealTarget target) {
        m_details = new Details {
            stolen = target.Customers,
            targetName = target.Name,
            targetUid = target.Uid
        };
    }

    public StealingNews(NewsItemData item) : base(item) { }

    public override string Description {
        get {
            return m_item.from + " stole <b>" + Format.Customers(m_details.stolen) + " customers</b> from <b>" + m_details.targetName + "!</b>" ;
        }
    }

    /// <summary>
    /// The field names are the JSON keys inside body, so renaming them stops existing items from
    /// parsing into these fields.
    /// </summary>
    public class Details {
        public long stolen;
        public string targetName;
        public string targetUid;
    }
}
