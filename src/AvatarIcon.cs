/*
 * Draws an avatar either as layered face-part sprites or as a Facebook picture when the avatar
 * data asks for one. SetImage stores the parsed AvatarInfo and fills each part image from the
 * AvatarImages singleton by gender, part and id. SetFacebookUid reads that stored info, so
 * SetImage must run before it. Icons flagged OwnAvatar redraw from the saved avatar string when
 * enabled and on every OnAvatarUpdated event while they stay enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarIcon : MonoBehaviour
{
    public GameObject CharacterFrame;
    public GameObject FacebookFrame;

    /// <summary>
    /// When true, Refresh redraws from the player's saved avatar string; other icons are drawn only
    /// by explicit SetImage calls.
    /// </summary>
    public bool OwnAvatar = false;

    public Image Face;
    public Image Hair;
    public Image Eyebrows;
    public Image Eyes;
    public Image Nose;
    public Image Mouth;

    AvatarInfo m_avatarInfo;

    public void SetImage(AvatarInfo avatarInfo)
    {
        m_avatarInfo = avatarInfo;

        // The character frame is the default, and only SetFacebookUid switches to the Facebook
        // frame.
        CharacterFrame.SetActive(true);
        FacebookFrame.SetActive(false);

        Face.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Face, m_avatarInfo.FaceId);
        Hair.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Hair, m_avatarInfo.HairId);
        Eyebrows.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Eyebrows, m_avatarInfo.EyebrowId);
        Eyes.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Eyes, m_avatarInfo.EyeId);
        Nose.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Nose, m_avatarInfo.NoseId);
        Mouth.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Mouth, m_avatarInfo.MouthId);
    }

    public bool UseFacebookProfilePicture()
    {
        return m_avatarInfo.FacebookProfilePicture;
    }

    // This is slow - do not use if possible
    public void SetImage(string imageData)
    {
        SetImage(new AvatarInfo(imageData));
    }

    public void SetFacebookUid(string fbUid)
    {
        // The frames swap only when the stored avatar wants a Facebook picture, but the picture
        // updater below is pointed at fbUid either way.
        if (m_avatarInfo.FacebookProfilePicture)
        {
            CharacterFrame.SetActive(false);
            FacebookFrame.SetActive(true);
        }
        var picture = FacebookFrame.GetComponentInChildren<FacebookPictureUpdater>();
        picture.Self = false;
        picture.ID = fbUid;
        picture.Refresh();
        

    }

    public void Refresh()
    {
        // Nothing is drawn while no avatar string has been saved yet.
        if (OwnAvatar && GameProgress.Current.AvatarData != null)
        {
            SetImage(GameProgress.Current.AvatarData);
        }
    }

    void OnEnable()
    {
        Refresh();
        // The handler is attached only while enabled, and OnDisable removes it so hidden icons
        // stop redrawing.
        GameProgress.OnAvatarUpdated += Refresh;
    }

    void OnDisable()
    {
        GameProgress.OnAvatarUpdated -= Refresh;
    }
}
