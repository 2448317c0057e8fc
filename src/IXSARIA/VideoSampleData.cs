/*
 * Asset describing one video sample: title, thumbnail, description and a path shown read-only.
 */
using System;
using UnityEngine;
using Framework;

namespace IXSARIA
{
    [CreateAssetMenu]
    [Serializable]
    public class VideoSampleData : ScriptableObject
    {
        public string title;
        public Texture thumbnail;
        public string desc;
        [ReadOnly] [SerializeField] public string path;
	}
}
