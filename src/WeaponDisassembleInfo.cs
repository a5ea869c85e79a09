/// <summary>
/// One material given for a disassembled weapon.
/// </summary>
public class WeaponDisassembleInfo
{
	public string itemcode = string.Empty;
	public int give_count;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		itemcode = result.GetValue("itemcode", index);
		give_count = result.GetValue<int>("give_count", index);
	}
}
