/*
 * Plays music, role voice and one-shot sounds from a singleton that survives scene loads. Awake
 * adds three AudioSources: a looping music source, a voice source and a sound source. It also
 * preloads the menu, level-select, gallery and three in-game music tracks from Resources. Volumes
 * are read from Data at each play call, so a changed setting applies from the next call. Voices
 * and bundle sounds load from Data.Bundle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music, role voice and one-shot sounds. Kept through scene loads.
/// </summary>
public class AudioMgr : Singleton<AudioMgr>
{
    public AudioSource musicSource;
    public AudioSource voiceSource;
    public AudioClip menu;
    public AudioClip selectLevel;
    public AudioClip gallery;
    public List<AudioClip> ingame = new List<AudioClip>();
    private AudioSource soundSource;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The sources are created here, so any sources assigned to these public fields beforehand
        // are replaced.
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        voiceSource = gameObject.AddComponent<AudioSource>();
        voiceSource.volume = Data.SoundValue;
        soundSource = gameObject.AddComponent<AudioSource>();
        menu = Resources.Load<AudioClip>("Audio/Music/Menu");
        selectLevel = Resources.Load<AudioClip>("Audio/Music/SelectLevel");
        gallery = Resources.Load<AudioClip>("Audio/Music/Gallery");
        for (int i = 1; i <= 3; i++)
        {
            // ingame[0] holds InGame_1, so a track number n is found at index n - 1.
            ingame.Add(Resources.Load<AudioClip>("Audio/Music/InGame_" + i));
        }
    }

    public void Play(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.volume = Data.MusicValue;
        musicSource.Play();
    }

    public void InitUIAudio(string name, float pitch = 1f)
    {
        // The pitch is set on the shared sound source, so it also applies to one-shots still
        // playing there. InitBundleAudio sets it back to 1.
        soundSource.pitch = pitch;
        soundSource.PlayOneShot(Resources.Load<AudioClip>("Audio/UI/" + name), Data.SoundValue);
    }

    public void InitBundleAudio(string name)
    {
        soundSource.pitch = 1f;
        soundSource.PlayOneShot(Data.Bundle.LoadAsset<AudioClip>(name), Data.SoundValue);
    }

    public void PlayRoleVoice(string name)
    {
        // A source holds one clip, so a new voice cuts off any voice still playing.
        voiceSource.clip = Data.Bundle.LoadAsset<AudioClip>(name);
        voiceSource.volume = Data.SoundValue;
        voiceSource.Play();
    }
}
