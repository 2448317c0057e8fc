/*
 * Builds a tag-to-reference lookup from the serialized AllAudio list when the component starts.
 * GetAudioItemRef then returns the matching AudioItemReference for a tag, or null if the tag is
 * unknown.
 */
using Framework.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Audio
{
    public class AudioContainer : MonoBehaviour
    {
        [SerializeField]
        List<AudioItemReference> AllAudio;

        UDictionary<AudioTag, AudioItemReference> audioRef;

        void Start()
        {
            audioRef = new UDictionary<AudioTag, AudioItemReference>();
            for (int i = 0; i < AllAudio.Count; i++)
            {
                // This is a plain indexer assignment, so when two entries share a tag the later
                // one in the list wins.
                audioRef[AllAudio[i].tag] = AllAudio[i];
            }
        }

        public AudioItemReference GetAudioItemRef(AudioTag tag)
        {
            if (audioRef.ContainsKey(tag))
                return audioRef[tag];

            return null;
        }
    }

    [Serializable]
    public class AudioItemReference : UWeakReference<AudioItem>
    {
        public AudioTag tag;
    }

}
