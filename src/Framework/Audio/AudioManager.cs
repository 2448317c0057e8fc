using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Audio
{
	/// <summary>
	/// Plays the game's sounds by tag. The container gives each tag its AudioItem; the item's clip
	/// plays on an AudioSource of the manager, music on the one music source (a new track replaces
	/// the current one), any other sound on a free sound source. A sound of a muted category
	/// plays silently, so that it is heard again when its category is unmuted.
	/// </summary>
	public class AudioManager : Manager<AudioManager>
	{
		const float FADE_OUT_TIME = 0.5f;

		[SerializeField]
		AudioContainer container;

		/// <summary>
		/// An AudioSource of the manager and what it was last asked to play.
		/// </summary>
		class Voice
		{
			public AudioSource source;
			public AudioTag tag;
			public string category;
			public bool paused;
			public Coroutine fading;

			public bool Busy { get { return source.isPlaying || paused; } }
		}

		readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
		readonly List<Voice> sounds = new List<Voice>();
		Voice music;

		public static void Play(AudioTag tag, bool loop = false)
		{
			Instance.PlayTag(tag, loop);
		}

		/// <summary>
		/// Stops every sound playing the tag, at once or fading out.
		/// </summary>
		public static void Stop(AudioTag tag, bool fadeOut = false)
		{
			AudioManager manager = Instance;
			foreach (Voice voice in manager.AllVoices())
			{
				if (voice.tag == tag && voice.Busy)
				{
					manager.StopVoice(voice, fadeOut);
				}
			}
		}

		public static void StopMusic()
		{
			AudioManager manager = Instance;
			manager.StopVoice(manager.Music, false);
		}

		public static void StopAllSFX()
		{
			AudioManager manager = Instance;
			foreach (Voice voice in manager.sounds)
			{
				manager.StopVoice(voice, false);
			}
		}

		public static void PauseAll(bool includeMusic)
		{
			foreach (Voice voice in Instance.AllVoices())
			{
				if ((includeMusic || voice != Instance.music) && voice.source.isPlaying)
				{
					voice.source.Pause();
					voice.paused = true;
				}
			}
		}

		public static void UnpauseAll(bool includeMusic)
		{
			foreach (Voice voice in Instance.AllVoices())
			{
				if ((includeMusic || voice != Instance.music) && voice.paused)
				{
					voice.source.UnPause();
					voice.paused = false;
				}
			}
		}

		/// <summary>
		/// The category named AudioCategory.MUSIC, AudioCategory.SFX, ...
		/// </summary>
		public static AudioCategory GetCategory(string name)
		{
			AudioManager manager = Instance;
			AudioCategory category;
			if (!manager.categories.TryGetValue(name, out category))
			{
				category = new AudioCategory(name);
				manager.categories[name] = category;
			}
			return category;
		}

		/// <summary>
		/// Called by AudioCategory.SetMute for the sounds already playing.
		/// </summary>
		internal static void ApplyMute(string category, bool mute)
		{
			foreach (Voice voice in Instance.AllVoices())
			{
				if (voice.category == category)
				{
					voice.source.mute = mute;
				}
			}
		}

		void PlayTag(AudioTag tag, bool loop)
		{
			if (tag == AudioTag.NONE) return;

			AudioItemReference reference = container.GetAudioItemRef(tag);
			AudioItem item = reference == null ? null : reference.Object;
			if (item == null)
			{
				Debug.LogWarning("AudioManager: no sound for " + tag);
				return;
			}

			Voice voice;
			if (item.category == AudioCategory.MUSIC)
			{
				voice = Music;
				// The track already playing goes on rather than starting over.
				if (voice.tag == tag && voice.Busy) return;
			}
			else
			{
				voice = FreeSound();
			}

			EndFade(voice);
			voice.source.Stop();
			voice.tag = tag;
			voice.category = item.category;
			voice.paused = false;
			voice.source.clip = item.clip;
			voice.source.loop = loop;
			voice.source.volume = 1f;
			voice.source.mute = GetCategory(item.category).IsMuted();
			voice.source.Play();
		}

		void StopVoice(Voice voice, bool fadeOut)
		{
			voice.paused = false;
			if (fadeOut && voice.source.isPlaying)
			{
				if (voice.fading == null)
				{
					voice.fading = StartCoroutine(FadeOut(voice));
				}
			}
			else
			{
				EndFade(voice);
				voice.source.Stop();
			}
		}

		IEnumerator FadeOut(Voice voice)
		{
			AudioSource source = voice.source;
			float start = source.volume;
			for (float t = 0f; t < FADE_OUT_TIME; t += Time.unscaledDeltaTime)
			{
				source.volume = start * (1f - t / FADE_OUT_TIME);
				yield return null;
			}
			source.Stop();
			voice.fading = null;
		}

		void EndFade(Voice voice)
		{
			if (voice.fading != null)
			{
				StopCoroutine(voice.fading);
				voice.fading = null;
			}
		}

		Voice Music
		{
			get
			{
				if (music == null)
				{
					music = NewVoice("Music");
				}
				return music;
			}
		}

		Voice FreeSound()
		{
			foreach (Voice voice in sounds)
			{
				if (!voice.Busy) return voice;
			}
			Voice added = NewVoice("Sound " + sounds.Count);
			sounds.Add(added);
			return added;
		}

		Voice NewVoice(string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(transform, false);
			Voice voice = new Voice();
			voice.source = go.AddComponent<AudioSource>();
			return voice;
		}

		IEnumerable<Voice> AllVoices()
		{
			if (music != null) yield return music;
			foreach (Voice voice in sounds) yield return voice;
		}
	}
}
