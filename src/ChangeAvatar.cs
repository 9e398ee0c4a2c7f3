/*
 * Backs the avatar editing panel. It keeps a working AvatarInfo, writes every change straight into
 * GameProgress.Current.AvatarData, redraws its own icon and raises OnAvatarUpdated so that
 * own-avatar icons elsewhere follow. Button visibility depends on the Facebook login state and the
 * picture flag. It is recomputed after each change and on login status events. Close sends the
 * saved string to the economy engine, runs the optional close callback and destroys the panel.
 */
using UnityEngine;
using System;

public class ChangeAvatar : MonoBehaviour
{
    public AvatarIcon AvatarIcon;

    public GameObject FacebookLogin;
    public GameObject UseFacebookButton;
    public GameObject UseAvatarButton;
    public GameObject ChangeAvatarButton;

    Action m_onClose;
    AvatarInfo m_avatarInfo;

    void OnEnable()
    {
        if (GameProgress.Current.AvatarData == null)
        {
            // A player with no saved avatar gets a random one, stored at once so later readers
            // find data.
            m_avatarInfo = new AvatarInfo();
            m_avatarInfo.RandomizeFeatures();
            GameProgress.Current.AvatarData = m_avatarInfo.ToString();
        }
        else
        {
            m_avatarInfo = new AvatarInfo(GameProgress.Current.AvatarData);
        }

        RefreshButtons();

        GameProgress.OnFBStatusChanged += RefreshButtons;
    }

    void OnDisable()
    {
        GameProgress.OnFBStatusChanged -= RefreshButtons;
    }

    public void SetCloseCallback(Action onclose)
    {
        m_onClose = onclose;
    }

    public void Change()
    {
        // Only the feature indexes change here, and the Facebook picture flag is kept.
        m_avatarInfo.RandomizeFeatures();
        RefreshAvatar();
    }

    public void Close()
    {
        // The avatar string is sent as the avatar attribute on close, so edits made while open are
        // saved once here.
        Economy.Engine.AddOperation(SYRIVO.GameShared.Operation.OperationType.SetAttribute, SYRIVO.GameShared.Operation.Attribute_Avatar, GameProgress.Current.AvatarData);

        if (m_onClose != null)
        {
            m_onClose();
        }

        Destroy(gameObject);
    }

    public void UseFacebookPicture()
    {
        m_avatarInfo.FacebookProfilePicture = true;
        RefreshAvatar();
        RefreshButtons();
    }

    public void UseAvatarImage()
    {
        m_avatarInfo.FacebookProfilePicture = false;
        RefreshAvatar();
        RefreshButtons();
    }

    void RefreshAvatar()
    {
        GameProgress.Current.AvatarData = m_avatarInfo.ToString();
        AvatarIcon.SetImage(m_avatarInfo.ToString());
        // Raised after the string is saved, so subscribed AvatarIcon.Refresh handlers read the new
        // data.
        GameProgress.OnAvatarUpdated.Invoke();
    }

    void RefreshButtons()
    {
        // When logged in, the login button hides and Use Facebook shows only while the avatar
        // image is in use. When logged out, Use Facebook always hides. In both states Change
        // Avatar and Use Avatar are shown opposite each other, with Use Avatar shown while the
        // Facebook picture is selected.
        if (SingletonBehaviour<FacebookHandler>.Instance.IsLoggedIn())
        {
            FacebookLogin.SetActive(false);
            ChangeAvatarButton.SetActive(false);

            if (m_avatarInfo.FacebookProfilePicture)
            {
                UseFacebookButton.SetActive(false);
                UseAvatarButton.SetActive(true);
            }
            else
            {
                ChangeAvatarButton.SetActive(true);
                UseFacebookButton.SetActive(true);
                UseAvatarButton.SetActive(false);
            }
        }
        else
        {
            FacebookLogin.SetActive(true);

            if (m_avatarInfo.FacebookProfilePicture)
            {
                ChangeAvatarButton.SetActive(false);
                UseAvatarButton.SetActive(true);
            }
            else
            {
                ChangeAvatarButton.SetActive(true);
                UseAvatarButton.SetActive(false);
            }
                
            UseFacebookButton.SetActive(false);
        }
    }
}
