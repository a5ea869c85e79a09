/*
 * Progress data that only passes condition, count and layer on to Quest_Data.
 */
namespace Assets.Scripts.Quest
{
	public class Quest_CountData : Quest_Data
	{
		public Quest_CountData(ENewCondition _condition, int _addCount, eMissionLayer _layer = eMissionLayer.ALL)
			: base(_condition, _addCount, _layer)
		{
		}
	}
}
