// Stand-in for UI Extensions' TextPic: a Text with inline icons; here the icon names simply stay in the text.
using System;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        public IconName[] inspectorIconList;
        public bool PreserveAspect;

        [Serializable]
        public struct IconName
        {
            public string name;
            public Sprite sprite;
        }
    }
}
