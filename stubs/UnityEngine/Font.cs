// Stand-in for the Unity engine (UnityEngine): font; every character advances half the font size.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = (size + 1) / 2 };
            return true;
        }
    }
}
