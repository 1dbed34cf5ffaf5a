/*
 * Gives plain serializable forms of assets, colors and pairs for the data files. Assets are stored
 * by resource path, colors as four floats, and the loaded value is read through a property.
 */
using System;
using System.Runtime.Serialization;
using Audio;
using DataProvider.Entries;
using UnityEngine;

namespace Helpers.EditorHelper
{
    /// <summary>
    /// Plain serializable forms of assets and pairs, as written in the data files.
    /// </summary>
    public class EditorHelper
    {
        [Serializable]
        public class SpriteJson
        {
            public string Path;

            /// <summary>
            /// IgnoreDataMember keeps the loaded asset out of the serialized form, so only Path is
            /// written.
            /// </summary>
            [IgnoreDataMember]
            public Sprite Sprite => Resources.Load<Sprite>(Path);
        }

        [Serializable]
        public class ColorJson
        {
            public float R;
            public float G;
            public float B;
            public float A;

            [IgnoreDataMember]
            public Color Color => new Color(R, G, B, A);
        }

        [Serializable]
        public class AudioClipJson
        {
        }

        [Serializable]
        public class PairIntInt
        {
            /// <summary>
            /// A generic pair of ints. Its meaning depends on where it is used.
            /// </summary>
            public int Item0;
            public int Item1;
        }

        [Serializable]
        public class NationHelper
        {
            public int NationId;
            public ColorJson Color;
            /// <summary>
            /// The region numbers this nation owns at the start.
            /// </summary>
            public int[] StartingRegions;
            public NationEntry.Relations StartingRelation;
        }
    }

    [Serializable]
    public class PairMusicClip
    {
        public MusicType Item0;
        public AudioClip Item1;
    }

    [Serializable]
    public class PairSoundClip
    {
        public SoundType Item0;
        public AudioClip Item1;
    }
}
