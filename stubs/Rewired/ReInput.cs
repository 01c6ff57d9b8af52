// Stand-in for Rewired: the entry point to the players (one player, id 0).
namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            readonly Player _player = new Player();

            internal PlayerHelper() { }

            public Player GetPlayer(int playerId) => playerId == 0 ? _player : null;
        }
    }
}
