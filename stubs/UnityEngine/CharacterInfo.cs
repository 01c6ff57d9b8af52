// Stand-in for the Unity engine (UnityEngine): metrics of one font character.
namespace UnityEngine
{
    public struct CharacterInfo
    {
        public int advance;
    }
}
