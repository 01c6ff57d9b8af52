// Stand-in for DeAudio (DG.DeAudio): what a fade does to the group's sources when it ends.
namespace DG.DeAudio
{
    public enum FadeBehaviour { None, Pause, Stop }
}
