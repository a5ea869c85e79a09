/// <summary>
/// One item of an opened package.
/// </summary>
public class stPackageInfo
{
	public long isn;
	public string itemCode = string.Empty;
	public int use_cnt;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		isn = result.GetValue<long>("isn", index);
		itemCode = result.GetValue("itemcode", index);
		use_cnt = result.GetValue<int>("use_cnt", index);
	}
}
