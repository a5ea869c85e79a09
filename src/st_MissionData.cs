/// <summary>
/// The user's saved progress in one normal mission.
/// </summary>
public class st_MissionData : MissionData
{
	public st_MissionData()
	{
	}

	/// <summary>
	/// Copies clear_f in addition to what the base copy constructor takes.
	/// </summary>
	public st_MissionData(MissionData src) : base(src)
	{
		clear_f = src.clear_f;
	}

	public st_MissionData(int _index, int _count, bool _complete, bool _end_f, bool _view_f)
		: base(_index, _count, _complete, _end_f, _view_f)
	{
	}

	/// <summary>
	/// Each flag is true only for "Y", except view_f, which is true for anything but "N". For
	/// example, "" gives view_f true but end_f false.
	/// </summary>
	public override void SetData(WebProcessor.JSResult result, int index)
	{
		usn = result.GetValue<long>("usn", index);
		mission_Key = result.GetValue<int>("mission_no", index);
		clear_count = result.GetValue<int>("clear_count", index);
		clear_f = result.GetValue("clear_f", index) == "Y";
		give_item_f = result.GetValue("give_item_f", index) == "Y";
		end_f = result.GetValue("end_f", index) == "Y";
		view_f = result.GetValue("view_f", index) != "N";
	}
}
