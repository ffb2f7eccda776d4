using UnityEngine;

namespace Other.UISupport
{
    public static class UISupport
    {
        /// <summary>
        /// The art is not part of the project: gives a blank placeholder sprite of that name.
        /// </summary>
        public static Sprite GetSprite(string name)
        {
            return new Sprite { name = name };
        }
    }
}
