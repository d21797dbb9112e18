/*
 * Plays sound effects and background music from Unity Resources paths, honouring separate on/off
 * preferences for music and for sound. Effects are loaded on demand, optionally through a clip
 * cache keyed by path. Each effect plays on a pooled AudioSource added to this object, and a
 * coroutine returns that source to the pool once the clip length has passed, unloading clips that
 * were not cached. Music clips are chosen by LoadRandomMusic and must be loaded before StartMusic,
 * PlayMusicOutro or PlayWin use them on musicSource. Sources registered for pausing are paused and
 * resumed in response to the Menu pause events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake; other code reaches the manager through it.
	/// </summary>
	public static SoundManager instance;
	/// <summary>
	/// Plays the music clips chosen by LoadRandomMusic; effects never use it.
	/// </summary>
	public AudioSource musicSource;

	private AudioClip musicIntro;
	private AudioClip musicLoop;
	private AudioClip musicLoop_1;
	private AudioClip musicOutro;

    private AudioClip musicWin;
    private AudioClip musiclose;

	/// <summary>
	/// Pool of AudioSource components on this object: GetAvailAudioSource moves one from
	/// sourceAvail to sourceUsed, and CleanUpSound moves it back once its clip has finished.
	/// </summary>
	List<AudioSource> sourceAvail = new List<AudioSource>();
	List<AudioSource> sourceUsed = new List<AudioSource>();

	/// <summary>
	/// Clips keyed by Resources path; filled by ExplicitLoad and by cached plays, and emptied path
	/// by path by ExplicitUnload.
	/// </summary>
	Dictionary<string, AudioClip> clipCache = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Resources paths loaded into clipCache in Awake; each must be distinct, since Dictionary.Add
	/// throws on a repeated key.
	/// </summary>
	public string[] explicitlyLoadedSounds;

	/// <summary>
	/// Clips listed here are never unloaded by CleanUpSound, even when they were played uncached.
	/// </summary>
	public List<AudioClip> precachedAudioClips = new List<AudioClip>();

	/// <summary>
	/// Sources registered for pausing; sourcesPlayingOnPause holds only those that were playing
	/// when the pause came, so only they are resumed.
	/// </summary>
	private List<AudioSource> sourcesToPauseOnPause = new List<AudioSource>();
	private List<AudioSource> sourcesPlayingOnPause = new List<AudioSource>();

	private List<AudioClip> explicitlyLoadedClips = new List<AudioClip>();

	/// <summary>
	/// Preference keys read and written through KeychainPrefs, with 1 meaning on and 0 meaning off.
	/// </summary>
	public static string musicParam = "MusicOnPref";
	public static string soundParam = "SoundOnPref";

	/// <summary>
	/// ExplicitLoad runs here, before any Start, so cached plays made from other objects' Start
	/// methods find their clips; DontDestroyOnLoad keeps the pool and cache across scene loads.
	/// </summary>
	void Awake ()
	{
		instance = this;
		ExplicitLoad();
		DontDestroyOnLoad(gameObject);
	}
	
	void Start ()
	{
		Menu.OnPauseListener += PauseListener;
		Menu.OnUnPauseListener += UnPauseListener;
	}

	/// <summary>
	/// Unsubscribes from the static Menu events so they no longer call into this destroyed manager.
	/// </summary>
	void OnDestroy()
	{
		Menu.OnPauseListener -= PauseListener;
		Menu.OnUnPauseListener -= UnPauseListener;
	}

	public void RegisterSourceForPause(AudioSource source)
	{
		if (!sourcesToPauseOnPause.Contains(source))
		{
			sourcesToPauseOnPause.Add(source);
		}
	}
	
	public void UnRegisterSourceForPause(AudioSource source)
	{
		if (sourcesToPauseOnPause.Contains(source))
		{
			sourcesToPauseOnPause.Remove(source);
		}
	}

	/// <summary>
	/// Destroyed sources compare equal to null through UnityEngine.Object equality; they are
	/// gathered and removed after the loop, because removing items from a list while iterating it
	/// throws.
	/// </summary>
	private void PauseListener()
	{
		List<AudioSource> nullSources = new List<AudioSource>();
		foreach (AudioSource source in sourcesToPauseOnPause)
		{
			if (source == null)
				nullSources.Add(source);
			if (source != null && source.isPlaying)
			{
				source.Pause();
				sourcesPlayingOnPause.Add(source);
			}
		}
		
		if (nullSources.Count > 0)
		{
			RemoveNullSources(nullSources);
		}
	}
	
	/// <summary>
	/// Calls Play on each source that PauseListener paused, then clears the list so the next pause
	/// starts fresh.
	/// </summary>
	private void UnPauseListener()
	{
		List<AudioSource> nullSources = new List<AudioSource>();
		
		foreach (AudioSource source in sourcesPlayingOnPause)
		{
			if (source == null)
				nullSources.Add (source);
			else
				source.Play();
		}
		sourcesPlayingOnPause.Clear();
		
		if (nullSources.Count > 0)
		{
			RemoveNullSources(nullSources);
		}
	}

	private void RemoveNullSources(List<AudioSource> nullSources)
	{
		foreach (AudioSource source in nullSources)
		{
			sourcesToPauseOnPause.Remove(source);
		}
	}

	/// <summary>
	/// A path that is not found is cached as null, and PlaySoundFromResources then tries to load it
	/// again on each cached play. Calling this a second time throws, because the paths are already
	/// keys.
	/// </summary>
	public void ExplicitLoad()
	{
		foreach (string soundPath in explicitlyLoadedSounds)
		{
			AudioClip clip = Resources.Load(soundPath, typeof(AudioClip)) as AudioClip;

			clipCache.Add(soundPath, clip);
		}
	}

	/// <summary>
	/// Removes and unloads only the explicit paths that are still cached; clips cached by plays
	/// stay.
	/// </summary>
	public void ExplicitUnload()
	{
		foreach (string soundPath in explicitlyLoadedSounds)
		{
			if (clipCache.ContainsKey(soundPath))
			{
				AudioClip cachedClip = clipCache[soundPath];
				clipCache.Remove(soundPath);
				Resources.UnloadAsset(cachedClip);
			}
		}
	}
	
	/// <summary>
	/// Adds a new AudioSource component when the pool is empty, so the pool only grows; the
	/// returned source counts as used until CleanUpSound releases it.
	/// </summary>
	AudioSource GetAvailAudioSource ()
	{
		if (sourceAvail.Count == 0)
		{
			AudioSource newSource = gameObject.AddComponent<AudioSource>();
			sourceAvail.Add(newSource);
		}

		AudioSource avail = sourceAvail[0];
		sourceAvail.Remove(avail);
		sourceUsed.Add(avail);
		return avail;
	}

	/// <summary>
	/// The win and lose clips are loaded on every call. A usePath names a folder under Sounds/Music
	/// holding intro, loop, loop_1 and outro; when its loop is missing, the method calls itself
	/// with an empty path to pick a random track instead.
	/// </summary>
	public void LoadRandomMusic (string usePath="")
	{
        musicWin = Resources.Load("Sounds/NewMusic/zhandoushengli") as AudioClip;
        musiclose = Resources.Load("Sounds/NewMusic/zhandoushibai") as AudioClip;

		if (!String.IsNullOrEmpty(usePath))
		{
			musicIntro = Resources.Load("Sounds/Music/"+usePath+"/intro") as AudioClip;
			musicLoop = Resources.Load("Sounds/Music/"+usePath+"/loop") as AudioClip;
			musicLoop_1 = Resources.Load("Sounds/Music/" + usePath + "/loop_1") as AudioClip;
			musicOutro = Resources.Load("Sounds/Music/"+usePath+"/outro") as AudioClip;
			if (musicLoop == null)
			{
				LoadRandomMusic(String.Empty);
			}
			return;
		}
		
		object[] musicList = Resources.LoadAll("Sounds/Music");
		// Counts four assets per track folder (intro, loop, loop_1, outro); for example 8 assets
		// give 2 tracks. Range's upper bound is exclusive, so pickRand runs from 1 to numTracks.
		int numTracks = musicList.Length / 4;
		int pickRand = (UnityEngine.Random.Range(1,numTracks + 1));
		
		musicIntro = Resources.Load("Sounds/Music/Track"+pickRand+"/intro") as AudioClip;
		musicLoop = Resources.Load("Sounds/Music/Track"+pickRand+"/loop") as AudioClip;
		musicLoop_1 = Resources.Load("Sounds/Music/Track"+pickRand+"/loop_1") as AudioClip;
		musicOutro = Resources.Load("Sounds/Music/Track"+pickRand+"/outro") as AudioClip;
		// With fewer than four assets, numTracks is 0 and Range(1,1) returns 1, so Track1 is
		// tried. A missing intro falls back to Track1, whichever track was drawn.
		if (musicIntro == null)
		{
			Debug.LogError("Unable to load music track " + pickRand + ", loading track 1 as backup");
			musicIntro = Resources.Load("Sounds/Music/Track1/intro") as AudioClip;
			musicLoop = Resources.Load("Sounds/Music/Track1/loop") as AudioClip;
			musicLoop_1 = Resources.Load("Sounds/Music/Track1/loop_1") as AudioClip;
			musicOutro = Resources.Load("Sounds/Music/Track1/outro") as AudioClip;
		}
	}
	
	
	/// <summary>
	/// Draws the random path now but plays it after wait seconds; the sound setting and the loading
	/// flag are checked only when it plays.
	/// </summary>
	public void PlaySoundFromResourcesDelayed (string[] path, AudioSource source, float wait, bool cached=false, float vol=1f, bool addRandomness = true)
	{
		if (path == null || path.Length == 0)
		{
			//no sound to load
			return;
		}
		
		string usePath = Rnd(path);
		StartCoroutine(PlayDelayed(usePath, source, wait, cached, vol, addRandomness));
	}
	
	/// <summary>
	/// No empty check here; PlaySoundFromResources returns 0 for a null or empty path.
	/// </summary>
	public void PlaySoundFromResourcesDelayed (string path, AudioSource source, float wait, bool cached=false, float vol=1f, bool addRandomness = true)
	{
		StartCoroutine(PlayDelayed(path, source, wait, cached, vol, addRandomness));
	}
	
	IEnumerator PlayDelayed(string path, AudioSource source, float wait, bool cached, float vol, bool addRandomness = true)
	{
		yield return new WaitForSeconds(wait);
		PlaySoundFromResources(path, source, cached, vol, addRandomness);
	}
	
	/// <summary>
	/// Integer Range excludes its upper bound, so any index from 0 to Length-1 can be drawn;
	/// callers reject an empty array first.
	/// </summary>
	string Rnd (string[] arry)
	{
		return (arry[UnityEngine.Random.Range(0,arry.Length)]);
	}
	
	/// <summary>
	/// Uses a pooled source; returns the chosen clip's length in seconds, or 0 when nothing plays.
	/// </summary>
	public float PlaySoundFromResources (string[] path, bool cached=false, float vol=1f, bool addRandomness = true)
	{
		if (path == null || path.Length == 0)
		{
			//no sound to load
			return 0f;
		}
		return PlaySoundFromResources(Rnd(path), null, cached, vol, addRandomness);
	}
	
	public float PlaySoundFromResources (string path, bool cached=false, float vol=1f, bool addRandomness = true)
	{
		return PlaySoundFromResources(path, null, cached, vol, addRandomness );
	}

	public float PlaySoundFromResources (string[] path, AudioSource source, bool cached=false, float vol=1f, bool addRandomness = true, bool playOneShot = false, float pitchVal = 1)
	{
		if (path == null || path.Length == 0)
		{
			//no sound to load
			return 0f;
		}
		return PlaySoundFromResources(Rnd(path), source, cached, vol, addRandomness, playOneShot, pitchVal);
	}
	
	/// <summary>
	/// Core play path that every overload ends in. Returns 0 and plays nothing when the path is
	/// empty, sound is off, or LoadingScript reports continueLoading as false.
	/// </summary>
	public float PlaySoundFromResources (string path, AudioSource source, bool cached=false, float vol=1f, bool addRandomness = true, bool playOneShot = false, float pitchVal = 1)
	{
		if (String.IsNullOrEmpty(path) || !SoundEnabled() || !LoadingScript.GetInstance.continueLoading)
			return 0f;

		AudioClip clip = null;
		
		// A cache miss and a null cached entry both fall through to a Resources load; a clip is
		// stored only if it was found and the play is cached.
		if (cached && clipCache.ContainsKey(path))
		{
			clip = clipCache[path];
		}
		
		if (clip == null)
		{
			clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			if (cached && clip != null)
			{
				clipCache[path] = clip;
			}
		}
		
		if (clip == null)
		{
			if (path.Length > 0)
			{
				Debug.LogError("Could not find sound at path " + path);
			}
			
			return 0f;
		}

		// A null or busy source is swapped for a pooled one that is released after the clip. An
		// idle source supplied by the caller is used directly, gets no cleanup, and its clip is
		// not unloaded afterwards.
		if (source == null)
		{
			source = GetAvailAudioSource();
			StartCoroutine(CleanUpSound(source, clip, cached));
		}
		else if (source.isPlaying)
		{
			source = GetAvailAudioSource();
			StartCoroutine(CleanUpSound(source, clip, cached));
		}

		// Volume is vol times 0.75 to 1.25, and pitch runs from pitchVal-0.05 to pitchVal+0.3; for
		// example, vol 0.8 with pitchVal 1 gives a volume of 0.6 to 1.0 and a pitch of 0.95 to
		// 1.3.
		if (addRandomness)
		{
			source.volume = vol * UnityEngine.Random.Range(0.75f, 1.25f);
			source.pitch = UnityEngine.Random.Range(pitchVal - 0.05f , pitchVal + 0.3f);
		}
		else
		{
			source.volume = vol;
            source.pitch= pitchVal;
		}
		
		// PlayOneShot leaves the source's clip and loop setting as they were; the other branch
		// replaces the clip and turns looping off.
		if (playOneShot)
		{
			source.PlayOneShot(clip);
		}
		else
		{
			source.loop = false;
			source.clip = clip;
			source.Play();
		}

		if(clip)
		{
			return clip.length;
		}
		else
		{
			return 0f;
		}
	}
	
	/// <summary>
	/// Waits the clip length times GameController.timeScale, then returns the source to the pool;
	/// clips from uncached plays are unloaded unless they are in precachedAudioClips.
	/// </summary>
	IEnumerator CleanUpSound (AudioSource source, AudioClip clip, bool cached)
	{
		yield return new WaitForSeconds(clip.length * GameController.timeScale);

		sourceAvail.Add(source);
		sourceUsed.Remove(source);


		if (!cached && !precachedAudioClips.Contains(clip))
		{
			Resources.UnloadAsset(clip);
		}
	}
		
	public void StartMusic ()
	{
		StartCoroutine(IntroRoutine());
	}
	
	/// <summary>
	/// Picks a loop clip and, after two end-of-frame waits, starts musicSource looping at full
	/// volume; MusicEnabled is checked again after the waits because it can change in the meantime.
	/// </summary>
	IEnumerator IntroRoutine ()
	{
        // 关闭背景音乐就不加载音效
        if (!MusicEnabled())
        {
            yield break;
        }
		
		// Range(0,11) gives 0 to 10, so musicLoop is chosen for 6 to 10 (5 chances in 11) and
		// musicLoop_1 otherwise (6 in 11).
		if (UnityEngine.Random.Range(0, 11) > 5)
		{
			musicSource.clip = musicLoop;
		}
		else
		{
			musicSource.clip = musicLoop_1;
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// 关闭背景音乐就不加载音效
		if (MusicEnabled())
		{
			musicSource.Play();
			musicSource.loop = true;
			musicSource.volume = 1;
		}
	}

	/// <summary>
	/// Plays the outro once on musicSource; if the outro did not load, the current music keeps
	/// playing.
	/// </summary>
	public void PlayMusicOutro ()
	{
        // 关闭背景音乐就不加载音效
        if (!MusicEnabled())
		{
			return;
		}
		
		if (musicOutro != null)
		{
			musicSource.clip = musicOutro;
			musicSource.Play();
			musicSource.loop = false;
		}
	}
    
    /// <summary>
    /// Plays the win clip once when beWin is true, otherwise the lose clip; a clip that did not
    /// load leaves musicSource as it was.
    /// </summary>
    public void PlayWin(bool beWin)
    {
        // 关闭背景音乐就不加载音效
        if (!MusicEnabled())
        {
            return;
        }
        if(beWin)
        {
            if (musicWin != null)
            {
                musicSource.clip = musicWin;
                musicSource.Play();
                musicSource.loop = false;
            }
        }
        else if (musiclose != null)
        {
            musicSource.clip = musiclose;
            musicSource.Play();
            musicSource.loop = false;
        }

    }
    
	/// <summary>
	/// Makes the same 5-in-11 choice as IntroRoutine, but starts playing at once at full volume.
	/// </summary>
	public void PlayMenuLoop ()
	{
        // 关闭背景音乐就不加载音效
        if (MusicEnabled())
		{
			if (UnityEngine.Random.Range(0, 11) > 5)
			{
				musicSource.clip = musicLoop;
			}
			else
			{
				musicSource.clip = musicLoop_1;
			}
			musicSource.volume = 1;
            musicSource.Play();
		}
	}
	
	/// <summary>
	/// A key that was never set counts as on, because the default is 1.
	/// </summary>
	public bool MusicEnabled ()
	{
		return KeychainPrefs.GetInt(musicParam, 1) == 1;
	}
	
	/// <summary>
	/// Enabling restarts the music through StartMusic; disabling stops musicSource.
	/// </summary>
	public void SetMusicEnabled (bool enabled)
	{
		KeychainPrefs.SetInt(musicParam, (enabled) ? 1 : 0);

		if (enabled)
		{
			StartMusic();
		}
		else
		{
			StopCoroutine(IntroRoutine());
			musicSource.Stop();
		}
	}

	public bool SoundEnabled ()
	{
		return KeychainPrefs.GetInt(soundParam, 1) == 1;
	}
	
	/// <summary>
	/// Only stores the flag; sounds already playing continue, and later PlaySoundFromResources
	/// calls check it.
	/// </summary>
	public void SetSoundEnabled (bool enabled)
	{
		KeychainPrefs.SetInt(soundParam, (enabled) ? 1 : 0);
	}

}
