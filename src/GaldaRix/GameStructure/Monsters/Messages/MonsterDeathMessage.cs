using GaldaRix.GameStructure.Monsters.Components;
using GameFramework.Messaging;

namespace GaldaRix.GameStructure.Monsters.Messages
{
    /// <summary>
    /// Queued when a monster dies, with what its death earns the player.
    /// </summary>
    public class MonsterDeathMessage : BaseMessage
    {
        public MonsterDeathMessage(MonsterType monsterType, int coins, int score)
        {
            MonsterType = monsterType;
            Coins = coins;
            Score = score;
        }

        public MonsterType MonsterType { get; private set; }

        public int Coins { get; private set; }

        public int Score { get; private set; }
    }
}
