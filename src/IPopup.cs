using System;

/// <summary>
/// A popup that tells its opener when it closes (PopupFactory sets the callback right after
/// instantiating it).
/// </summary>
public interface IPopup
{
    void SetCloseCallback(Action onClose);
}
