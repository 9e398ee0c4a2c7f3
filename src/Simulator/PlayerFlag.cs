using System;

namespace Simulator
{
    /// <summary>
    /// The client's tutorial and friend prompt flags that a simulated player starts with, as bits
    /// of PlayerData.Flags. They sit above the bits the engine reads (PlayerFlags), so setting
    /// them changes no engine rule.
    /// </summary>
    [Flags]
    public enum PlayerFlag
    {
        TutorialDone = 1 << 14,
        TutorialDoneRewarded = 1 << 15,
        TutorialDoneNoBusiness = 1 << 16,
        TutorialDoneNoBusinessViewed = 1 << 17,
        FriendPopupShown = 1 << 18,
        FriendsAttemptLinking = 1 << 19,
    }
}
