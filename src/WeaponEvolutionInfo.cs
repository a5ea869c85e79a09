/// <summary>
/// A weapon as the server returns it after an evolution.
/// </summary>
public class WeaponEvolutionInfo
{
	public long isn;
	public string itemcode = string.Empty;
	public int gun_star;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		isn = result.GetValue<long>("isn", index);
		itemcode = result.GetValue("itemcode", index);
		gun_star = result.GetValue<int>("gun_star", index);
	}
}
