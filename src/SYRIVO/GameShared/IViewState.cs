namespace SYRIVO.GameShared
{
    /// <summary>
    /// What the tutorial asks of the screen: views, overlays, texts, guide fingers and popups. The
    /// client shows them; the server's ServerViewState does nothing and lets every check pass.
    /// </summary>
    public interface IViewState
    {
        void SetEngine(Engine engine);
        void ClearState();
        bool CanVerifyViews();
        bool IsCurrentView(string viewName);
        void ShowView(string name);
        void MapZoomTo(string target);
        void ShowOverlay(string view);
        void CloseOverlay();
        void SetHighlight(string objectName);
        void SetText(string textKey, string textValue);
        void HideText();
        void ShowGuideFinger(string value);
        void HideGuideFinger();
        void Spin(string sector);
        bool HasEventOccurred(string eventType);
        void Reset();
        void NamePopup(string configValue);
        void AvatarPopup();
        void SetTaskDialogText(string text);
        void UpdateMapDrops();
    }
}
