using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named music, each on its own AudioSource, and the named sounds.
/// </summary>
public class MKAudioManager : MKSingletonMB<MKAudioManager>
{
    public class MusicPlayData
    {
        public string Name;
        public AudioSource Source;
    }

    public List<AudioClip> Musics;
    public List<AudioClip> Sounds;

    private List<MusicPlayData> m_Musics;
    private AudioSource m_SoundSource;
    private MusicPlayData m_CurrectMusic;

    public MusicPlayData CurrectMusic { get { return this.m_CurrectMusic; } }

    protected override void awake()
    {
        base.awake();
        this.m_Musics = new List<MusicPlayData>();
        foreach (AudioClip l_Clip in this.Musics)
        {
            AudioSource l_Source = this.gameObject.AddComponent<AudioSource>();
            l_Source.clip = l_Clip;
            l_Source.loop = true;
            this.m_Musics.Add(new MusicPlayData() { Name = l_Clip.name, Source = l_Source });
        }
        this.m_SoundSource = this.gameObject.AddComponent<AudioSource>();
    }

    public MusicPlayData GetMusic(string i_Name)
    {
        return this.m_Musics.Find(l_Music => l_Music.Name == i_Name);
    }

    public void PlayMusic(string i_Name)
    {
        MusicPlayData l_Music = this.GetMusic(i_Name);
        if (l_Music == null)
        {
            Debug.LogWarning("MKAudioManager: no music " + i_Name);
            return;
        }

        if (this.m_CurrectMusic != null && this.m_CurrectMusic != l_Music)
        {
            this.m_CurrectMusic.Source.Stop();
        }

        this.m_CurrectMusic = l_Music;
        l_Music.Source.Play();
    }

    public void PlaySound(string i_Name, float i_Volume)
    {
        AudioClip l_Clip = this.Sounds.Find(l_Sound => l_Sound.name == i_Name);
        if (l_Clip != null)
        {
            this.m_SoundSource.PlayOneShot(l_Clip, i_Volume);
        }
    }
}
