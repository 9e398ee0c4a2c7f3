/*
 * Singleton that controls the world map camera zoom, the market info panel and the animated
 * unlocking of a new market. A stack of CameraPosition records the zoom history: the ZoomTo
 * methods push and apply an entry, and ZoomBack and ZoomBackTo pop back down but never remove the
 * World root pushed in OnInitializationComplete. SetCameraPosition tweens the field of view with
 * DOTween, and the local position too at Region zoom. Awake indexes market objects and tokens by
 * market code, and UnlockNewMarket relies on both dictionaries holding the market it is given.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using SYRIVO.GameShared;
using Flags = SYRIVO.GameShared.PlayerFlags;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class WorldMap : SingletonBehaviour<WorldMap>
{
    public enum ZoomLevel
    {
        Market,
        Region,
        Continent,
        World
    }

    /// <summary>
    /// One entry of the zoom history. SetCameraPosition uses Position only for Region zoom, as a
    /// local position under the camera's parent.
    /// </summary>
    public class CameraPosition
    {
        public string Region;
        public ZoomLevel Zoom;
        public int Market;
        public Vector3 Position;

        public CameraPosition(string region, int market, ZoomLevel zoom, Vector3 position)
        {
            Region = region;
            Market = market;
            Zoom = zoom;
            Position = position;
        }
    }

    public MarketInfoManager MarketInfo;
    public string Region;
    public ZoomLevel Zoom;
    public int MarketCode;
    public Camera WorldCamera;
    public RenderTexture WorldMapRenderTexture;

    bool m_marketInfoShown;
    public bool IsMarketInfoVisible
    {
        get
        {
            return m_marketInfoShown;
        }
    }

    /// <summary>
    /// Keyed by market code. MarketObjects comes from the Regions subtree; MarketTokens holds only
    /// markets whose token has a MarketTokenPlaceholder child.
    /// </summary>
    public Dictionary<int, GameObject> MarketObjects { get; private set; }
    public Dictionary<int, GameObject> MarketTokens { get; private set; }

    private Stack<CameraPosition> m_stack;
    private MapCamera m_mapCamera;

    IEnumerator ShowMarketInfoNextFrame()
    {
        yield return new WaitForEndOfFrame();
        MarketInfo.gameObject.SetActive(true);
    }

    /// <summary>
    /// The toggle follows the m_marketInfoShown flag rather than the panel's active state.
    /// </summary>
    public void ToggleMarketInfo(int market)
    {
        if (m_marketInfoShown) {
            HideMarketInfo();
        } else {
            ShowMarketInfo(market);
        }
    }

    public void ShowMarketInfo(int market)
    {
        MarketCode = market;
        // The code is stored on both the map and the panel before the panel sets itself up for it.
        MarketInfo.MarketCode = market;
        MarketInfo.gameObject.SetActive(true);
        MarketInfo.SetupMarketCode(market);
        m_marketInfoShown = true;
    }

    public void HideMarketInfo() {
        if (MarketInfo != null) {
            MarketInfo.gameObject.SetActive(false);
        }
        m_marketInfoShown = false;
        // The world-map event fires on every call, even when the panel was already hidden.
        GameProgress.OnShowWorldMap.Invoke();
    }

    public void ZoomBack()
    {
        // The bottom entry is never popped, so zooming back at the root just re-applies the World
        // position.
        if(m_stack.Count > 1)
        {
            // not the last item, so pop it off
            m_stack.Pop();
        }

        SetCameraPosition(m_stack.Peek());
    }

    // Go back to a particular type of zoom level
    public void ZoomBackTo(ZoomLevel zoom)
    {
        // The top entry is always popped first, even if it already has the requested zoom.
        // Example: with [World, Region A, Region B], ZoomBackTo(Region) lands on Region A. If the
        // zoom level is not found, the loop stops at the bottom entry.
        if (m_stack.Count > 1)
        {
            m_stack.Pop();
        }
        while (m_stack.Count > 1 && m_stack.Peek().Zoom != zoom)
        {
            m_stack.Pop();
        }
        SetCameraPosition(m_stack.Peek());
    }

    public void ZoomToMarket(ZoomLevel zoom, string region, int market, Vector3 position)
    {
        CameraPosition p = new CameraPosition(region, market, zoom, position);
        m_stack.Push(p);
        SetCameraPosition(p);
    }

    public void ZoomToRegion(ZoomLevel zoom, string region, RectTransform rect)
    {
        CameraPosition p = new CameraPosition(region, 0, zoom, GetCameraPosition(rect));
        m_stack.Push(p);
        SetCameraPosition(p);
    }

    /// <summary>
    /// Computes a local camera position that frames the whole rect. Unity returns the corners as
    /// bottom-left, top-left, top-right and bottom-right, so the y difference is the height and the
    /// x difference is the width.
    /// </summary>
    private Vector3 GetCameraPosition(RectTransform rect)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);

        // Figure out what distance we need from the camera in order to fill the entire rect
        // if height of the camera (or width depending on rotation of the chapter, take the biggest)
        float rectHeight = corners[1].y - corners[0].y;
        // Width divided by aspect is the view height needed to fit the width. Example: a 10×4 rect
        // at aspect 2 needs height 5, which beats 4, so heightNeeded is 5. Only the height-limited
        // case adds a 10% margin.
        float heightForWidth = (corners[2].x - corners[1].x)/WorldCamera.aspect;

        float heightNeeded;
        if (rectHeight > heightForWidth) {
            heightNeeded = rectHeight * 1.1f;
        } else {
            heightNeeded = heightForWidth;
        }

        // This is half the view height over the tangent of half the vertical FoV. At 60° FoV, a
        // height of 5 gives 2.5 / 0.577, about 4.33.
        float distFromCamera = heightNeeded * 0.5f / Mathf.Tan(WorldCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Find the middle point of the chapter rect and take the camera direction to find the new camera position
        Vector3 middle = (corners[0] + corners[2])/2;
        // The camera sits distFromCamera in front of the rect along negative z, centred on its
        // diagonal.
        middle.z = corners[0].z - distFromCamera;

        // The result is in the camera parent's space because SetCameraPosition moves the camera
        // with DOLocalMove.
        return WorldCamera.transform.parent.InverseTransformPoint(middle);
    }

    public void SetCameraPosition(CameraPosition p)
    {
        Region = p.Region;
        float fov = WorldCamera.fieldOfView;

        // Find the new FoV
        switch(p.Zoom)
        {
            case ZoomLevel.World:
                fov = m_mapCamera.GlobalFoV;
                break;
            case ZoomLevel.Region:
                fov = m_mapCamera.RegionFoV;
                // At Region zoom the target is first passed through ClipPositionAtFov for the
                // region FoV, and only then tweened to.
                var targetPos = m_mapCamera.ClipPositionAtFov(p.Position, fov);
                WorldCamera.transform.DOLocalMove(targetPos, 0.2f).SetEase(Ease.OutQuint);
                break;
        }

        m_mapCamera.Zooming = true;

        // Zooming stays true for the 0.2 s FoV tween and is cleared when it completes.
        WorldCamera.DOFieldOfView(fov, 0.2f).SetEase(Ease.OutQuint).OnComplete(() => { m_mapCamera.Zooming = false; });
    }   

    /// <summary>
    /// The zoom methods use m_stack, which is created here with a World root at the CameraTarget
    /// position.
    /// </summary>
    void OnInitializationComplete()
    {
        m_mapCamera = GetComponent<MapCamera>();
        m_stack = new Stack<CameraPosition>();
        m_stack.Push(new CameraPosition("World", 0, ZoomLevel.World, GetComponent<CameraTarget>().CameraTargetPosition));
        SetCameraPosition(m_stack.Peek());
    }

    void Awake()
    {
        var markers = TransformCategory.FindChildRecursively(transform, "CanvasMarketTokens").gameObject;
        var regions = TransformCategory.FindChildRecursively(transform, "Regions").gameObject;
        MarketObjects = new Dictionary<int, GameObject>();
        MarketTokens = new Dictionary<int, GameObject>();
        foreach (MarketInfoManager m in regions.GetComponentsInChildren<MarketInfoManager>()) {
            // If two markets share a code, the later one overwrites the earlier.
            MarketObjects[m.MarketCode] = m.gameObject;
        }
        foreach (MarketInfoManager m in markers.GetComponentsInChildren<MarketInfoManager>()) {
            var placeholder = m.transform.FindChildRecursively("MarketTokenPlaceholder");
            if (placeholder != null) {
                MarketTokens[m.MarketCode] = placeholder.gameObject;
            }
        }
    }

    /// <summary>
    /// Listener registration, hiding the panel and scaling the drag threshold happen only on the
    /// first enable.
    /// </summary>
    bool m_firstStart = true;
    void OnEnable()
    {
        if (m_firstStart)
        {
            GameProgress.Instance.AddInitializationCompleteListener(OnInitializationComplete);

            HideMarketInfo();
            m_firstStart = false;

            // Ensures that the drag threshold is equal physically across all devices
            int current = EventSystem.current.pixelDragThreshold;
            // The threshold is scaled relative to 160 dpi and never lowered. Example: 10 px at 320
            // dpi becomes 20; at 120 dpi, or when Screen.dpi reports 0, it stays 10.
            EventSystem.current.pixelDragThreshold = Mathf.Max(current, (int)(current * Screen.dpi / 160.0f));
        }
    }

    // Auto zoom in and unlock the new market (called from animation)
    public void UnlockNewMarket(int market)
    {
        // The sequence runs as follows: 0.5 s of camera move and zoom to FoV 10, a callback, a 4.5
        // s wait, then the final restore callback, about 5 s in total.
        var unlockSequence = DOTween.Sequence();

        // Lock the input for the unlock sequence
        TouchBlocker.Instance.SetBlocking(true);

        // The camera position and FoV are saved here so step 4 can snap back without a tween.
        Vector3 currentCameraPosition = WorldCamera.transform.position;
        float currentFov = WorldCamera.fieldOfView;

        HideMarketInfo();

        // zoom target
        Vector3 gotoPos = MarketObjects[market].transform.position;
        // Keeping the camera's z means only x and y move, and the zoom comes from the FoV tween.
        gotoPos.z = currentCameraPosition.z;

        // Find the background & make sure it fades in
        var regionBackground = MarketObjects[market].transform.FindChild("RegionBackground");
        // This expects RegionBackground, its bg child and a Decorations child with at least one
        // child under the market object.
        var background = regionBackground.FindChild("bg").gameObject;
        var colorAnimator = background.GetComponent<ImageColorAnimator>();
        if(colorAnimator == null)
        {
            colorAnimator = background.AddComponent<ImageColorAnimator>();
        }

        // Find decorations and make sure they fade in
        var decorations = regionBackground.FindChild("Decorations").GetChild(0).gameObject;
        var propAnimator = decorations.gameObject.AddComponent<MarketPropAnimator>();

        // Opening effect
        var openingEffect = GameObject.Instantiate(CommonPrefabs.Instance.MapOpeningEffect);
        openingEffect.transform.position = background.transform.position;
        // The effect is placed at the background, kept inactive until step 2 and destroyed in step
        // 4.
        openingEffect.SetActive(false);

        // Disable the market token
        MarketTokens[market].gameObject.SetActive(false);

        // 1. Move camera
        unlockSequence.Append(WorldCamera.transform.DOMove(gotoPos, 0.5f).SetEase(Ease.OutCubic));
        unlockSequence.Join(WorldCamera.DOFieldOfView(10, 0.5f).SetEase(Ease.OutCubic));

        // 2. Show marker, ground and expand market view
        unlockSequence.AppendCallback(() =>
        {
            colorAnimator.AnimateHighLight(1.0f, 0.5f);
            propAnimator.TriggerUnlockOnChildren();
            openingEffect.SetActive(true);
        });

        // 3. Wait while marker moves, information is displayed and market view shown
        unlockSequence.AppendInterval(4.50f);

        // 4. Move the camera back and unlock touches
        unlockSequence.AppendCallback(() =>
        {
            WorldCamera.transform.position = currentCameraPosition;
            WorldCamera.fieldOfView = currentFov;
            Destroy(openingEffect);
            TouchBlocker.Instance.SetBlocking(false);
            ShowMarketInfo(market);
            MarketTokens[market].gameObject.SetActive(true);

            // First time show the tutorial
            if (!GameProgress.Current.IsFlagSet(Flags.MarketUnlockTutorialSeen))
            {
                // The flag is set locally and also queued to the economy engine as a SetAttribute
                // operation, so the tutorial starts only the first time a market is unlocked.
                GameProgress.Current.SetFlag(Flags.MarketUnlockTutorialSeen);
                Economy.Engine.AddOperation(Operation.OperationType.SetAttribute, Operation.Attribute_Flag, Flags.MarketUnlockTutorialSeen);
                Economy.Engine.Tutorial.StartSequence("NewMarketTutorial");
            }
        });
    }

    bool m_animatorsSet = false;

    void Update()
    {
        if (!m_animatorsSet && GameProgress.Instance.IsInitialized)
        {
            m_animatorsSet = true;
        }
    }
}
