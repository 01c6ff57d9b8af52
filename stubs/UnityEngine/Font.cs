// Stand-in for the Unity engine (UnityEngine): font; every character is in its texture and advances half the font size.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size) { }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = (size + 1) / 2 };
            return true;
        }
    }
}
