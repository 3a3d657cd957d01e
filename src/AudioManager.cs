/*
 * Creates one persistent audio object from the "audio_manager" resource the first time any static
 * member touches Instance. Music plays through one of its two added AudioSources and effects
 * through the other. Volumes are stored in PlayerPrefs and fall back to the inspector defaults
 * when nothing has been saved.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager mInstance = null;
    public static AudioManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = (GameObject)Object.Instantiate(Resources.Load("audio_manager"));
                DontDestroyOnLoad(go);

                // mInstance is set before init runs, so the volume getters used inside init reach
                // this object instead of creating another one.
                mInstance = go.GetComponent<AudioManager>();
                mInstance.init();
            }
            return mInstance;
        }
    }

    private AudioSource mMusicSource;
    private AudioSource mSFXSource;

    public float _initialMusicVolume = 0.1f;
    public float _initialSFXVolume = 0.9f;

    private void init()
    {
        mMusicSource = gameObject.AddComponent<AudioSource>();
        mMusicSource.loop = true;
        mMusicSource.volume = musicVolume;

        mSFXSource = gameObject.AddComponent<AudioSource>();
        mSFXSource.loop = false;
        mSFXSource.volume = sfxVolume;
    }

    public static void playOneShot(AudioClip clip)
    {
        Instance.mSFXSource.PlayOneShot(clip);
    }

    public static void playMusic(AudioClip clip)
    {
        // Swapping the clip and calling Play restarts the looping track from its beginning.
        Instance.mMusicSource.clip = clip;
        Instance.mMusicSource.Play();
    }

    public static float sfxVolume
    {
        set
        {
            // Saves at once, then applies the value to the live source.
            PlayerPrefs.SetFloat("sfx_volume", value);
            PlayerPrefs.Save();

            Instance.mSFXSource.volume = value;
        }
        get
        {
            return PlayerPrefs.GetFloat("sfx_volume", Instance._initialSFXVolume);
        }
    }

    public static float musicVolume
    {
        set
        {
            PlayerPrefs.SetFloat("music_volume", value);
            PlayerPrefs.Save();

            Instance.mMusicSource.volume = value;
        }
        get
        {
            return PlayerPrefs.GetFloat("music_volume", Instance._initialMusicVolume);
        }
    }
}
