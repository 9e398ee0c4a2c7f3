/*
 * Plays an intro animation loaded at runtime from a platform-specific asset bundle in streaming
 * assets, then fires OnAnimationEnd and destroys its grandparent object. Start adds an Image, an
 * Animator driven by the bundle's main asset, and an AudioSource. It waits for the animation to
 * begin advancing, starts the sound if sound is allowed, and ends after four seconds of state
 * time. When the VideoShown setting is false it ends at once without loading anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.IO;
using System;

public class CytavikLogoAnimation : MonoBehaviour
{
    [SerializeField]
    UnityEvent m_onAnimationEnd = new UnityEvent();
    public UnityEvent OnAnimationEnd
    {
        get { return m_onAnimationEnd; }
        set { m_onAnimationEnd = value; }
    }
    public AudioClip m_audio;

    static string BundlePlatformSuffix
    {
        get 
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";

                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxPlayer:
                    return "PC";

                default:
                    // Other platforms use the enum name, so the bundle file must be named with it.
                    return Application.platform.ToString();
            }
        }
    }

    IEnumerator Start()
    {
        if (!SingletonPersistentBehaviour<GameProgress>.Instance.Settings.VideoShown)
        {
            end();
            yield break;
        }

        var bundlePath = Path.Combine(Application.streamingAssetsPath, "CytavikLogoAnimation-" + BundlePlatformSuffix + ".unity3d");

        AssetBundle bundle;
        // A path containing "://" is treated as a URL and fetched with WWW; otherwise the bytes
        // are read from disk.
        if (bundlePath.Contains("://"))
        {
            var bundleRequest = new WWW(bundlePath);
            yield return bundleRequest;
            bundle = bundleRequest.assetBundle;
        }
        else
        {
            var data = File.ReadAllBytes(bundlePath);
            bundle = AssetBundle.LoadFromMemory(data);
        }

        gameObject.AddComponent<Image>();

        var anim = gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = bundle.mainAsset as RuntimeAnimatorController;

        var audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = m_audio;

        // Unload(false) frees the bundle but keeps the objects already loaded from it, such as the
        // assigned controller.
        bundle.Unload(false);

        // Waiting for normalizedTime to leave zero keeps the sound from starting before the
        // animation has advanced.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime == 0.0f)
        {
            yield return null;
        }

        if (!SingletonPersistentBehaviour<GameProgress>.Instance || SingletonPersistentBehaviour<GameProgress>.Instance.Settings == null || SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound)
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("EffectsVolume", 1.0f);
            GetComponent<AudioSource>().Play();
        }

        // normalizedTime times the state length gives the seconds elapsed in the current state.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime * anim.GetCurrentAnimatorStateInfo(0).length < 4.0f)
        {
            yield return null;
        }

        end();
    }

    void end()
    {
        m_onAnimationEnd.Invoke();
        // The component must sit two levels below the object that is to be removed.
        Destroy(transform.parent.parent.gameObject);
    }


}
