// Replacement for the Game Framework asset: Player, written from its callers in this repository.
namespace GameFramework.GameStructure.Players.ObjectModel
{
    using Messages;
    using Preferences;

    /// <summary>
    /// The player: coins and score kept in the preferences under keys prefixed "P{Number}."; lives and
    /// health (0..1) for the current game. A change of health is announced with a HealthChangedMessage.
    /// </summary>
    public class Player
    {
        private float _health = 1f;

        public Player(int number, int lives)
        {
            Number = number;
            Lives = lives;
            Coins = PreferencesFactory.GetInt(FullKey("Coins"));
            Score = PreferencesFactory.GetInt(FullKey("Score"));
        }

        public int Number { get; private set; }

        public int Coins { get; set; }

        public int Score { get; set; }

        public int Lives { get; set; }

        public float Health
        {
            get { return _health; }
            set
            {
                if (_health != value)
                {
                    _health = value;
                    GameManager.SafeQueueMessage(new HealthChangedMessage(value));
                }
            }
        }

        public void AddCoins(int coins)
        {
            Coins += coins;
        }

        public void AddPoints(int points)
        {
            Score += points;
        }

        /// <summary>This player's preference key for a name.</summary>
        public string FullKey(string key)
        {
            return string.Format("P{0}.{1}", Number, key);
        }

        /// <summary>Writes the coins and score to the preferences (PreferencesFactory.Save writes them out).</summary>
        public void UpdatePlayerPrefs()
        {
            PreferencesFactory.SetInt(FullKey("Coins"), Coins);
            PreferencesFactory.SetInt(FullKey("Score"), Score);
        }
    }
}
