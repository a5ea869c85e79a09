namespace Assets.Scripts.User
{
	/// <summary>
	/// An equipped armor piece: its row, its level and the abilities it gives the wearer.
	/// </summary>
	public class ActorArmor
	{
		public dfArmorInfo armorInfo;
		public int level;
		public Ability[] armorAbilities = new Ability[0];

		public ActorArmor(dfArmorInfo info, int level)
		{
			armorInfo = info;
			this.level = level;
		}
	}
}
