/*
 * In-game player record that shares the EquipData passed to its constructor and otherwise holds
 * settable match data such as team, seat, armor, weapons and report. Init must run before Report
 * is used. It creates the GameReport on the first call and resets it on every call, so calling
 * Init again between rounds reuses the same report object.
 */
namespace Assets.Scripts.User
{
    using Assets.Scripts.InGame.Mode;

    public class Player
    {
        public Player(EquipData equipData)
        {
            this.EquipData = equipData;
        }

        public void Init()
        {
            this.InitReport();
        }

        /// <summary>
        /// Keeps an existing report instead of replacing it, so anything holding Report still has
        /// the same object after re-initialising.
        /// </summary>
        private void InitReport()
        {
            if (this.Report == null)
            {
                this.Report = new Assets.Scripts.InGame.Mode.GameReport();
            }
            this.Report.Init();
        }

        public CharacterInven CharInven { get; set; }

        public string clanMark { get; set; }

        public string clanName { get; set; }

        public global::Assets.Scripts.User.EquipData EquipData { get; set; }

        public global::Assets.Scripts.User.ActorArmor[] EquippedArmor { get; set; }

        public CartridgeInven[] EquippedCartridge { get; set; }

        public WeaponInven[] EquippedWeapon { get; set; }

        public int GameResultRanking { get; set; }

        public GameCharacter GameCharacter { get; set; }

        public int EloPoint { get; set; }

        public int EloRanking { get; set; }

        /// <summary>
        /// EquipData must be set; true only when its helper_f is 'Y'.
        /// </summary>
        public bool IsMercenary
        {
            get
            {
                return (this.EquipData.helper_f == 'Y');
            }
        }

        public bool IsAI { get; set; }

        public bool IsHost { get; set; }

        public int Level { get; set; }

        public int SeatIndex { get; set; }

        public BattleSeat SeatInfo { get; set; }

        public Assets.Scripts.InGame.Mode.GameReport Report { get; set; }

        public UserSlotType SlotType { get; set; }

        public int TeamID { get; set; }

        public uint NetID { get; set; }

        public string NickName { get; set; }

        public int os { get; set; }
    }
}
