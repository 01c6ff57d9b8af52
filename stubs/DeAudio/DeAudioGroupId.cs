// Stand-in for DeAudio (DG.DeAudio): audio group ids (INTERNAL_Global is the global group).
namespace DG.DeAudio
{
    public enum DeAudioGroupId { INTERNAL_Global, Music, FX }
}
