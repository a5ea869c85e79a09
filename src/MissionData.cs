/*
 * Holds mission-progress, gun-record and gun-reward entries read from a WebProcessor.JSResult
 * response. Each SetData copies the row at the given index into fields, and a flag is true only
 * when its string equals "Y". The two mission subclasses override the base SetData and pack two
 * indices into mission_Key, so callers can handle both kinds through MissionData. Copy
 * constructors duplicate an entry field by field.
 */
using UnityEngine;

using static WebProcessor;

using CodeStage.AntiCheat.ObscuredTypes;


public class MissionData
{
		public long usn;

		/// <summary>
		/// clear_count is an ObscuredInt, and the int values read from the response are assigned to
		/// it directly.
		/// </summary>
		public ObscuredInt clear_count = 0;
		public bool give_item_f = false;
		public bool end_f = false;
		public bool view_f = true;

		public MissionData()
		{
				
		}

		/// <summary>
		/// Builds an entry from local values rather than from a response row. give_item_f always
		/// starts false here, whatever the other flags are.
		/// </summary>
		public MissionData(int _index, int _count, bool _complete, bool _end_f, bool _view_f)
		{
				mission_Key = _index;
				clear_count = _count;
				clear_f = _complete;
				give_item_f = false;
				end_f = _end_f;
				view_f = _view_f;
		}

		public MissionData(MissionData src)
		{
				usn = src.usn;

				mission_Key = src.mission_Key;
				clear_count = src.clear_count;
				give_item_f = src.give_item_f;
				end_f = src.end_f;
				view_f = src.view_f;
		}

		/// <summary>
		/// The setter is protected, so only constructors and SetData overrides in subclasses assign
		/// the key.
		/// </summary>
		public virtual int mission_Key { get; protected set; }

		public virtual bool clear_f { get; set; }

		/// <summary>
		/// This version leaves every field unchanged. Subclasses fill the fields from the row at
		/// index.
		/// </summary>
		virtual public void SetData(WebProcessor.JSResult result, int index)
		{
		}
}

public class EventMissionData : MissionData
{
		public EventMissionData() {}

		/// <summary>
		/// Copying from a plain MissionData leaves event_idx and mission_idx at 0, although
		/// mission_Key is copied from the source.
		/// </summary>
		public EventMissionData(MissionData src) : base(src)
		{
		}

		public EventMissionData(EventMissionData src) : base(src)
		{
				event_idx = src.event_idx;
				mission_idx = src.mission_idx;
		}

		public int event_idx;
		public int mission_idx;

		public override void SetData(WebProcessor.JSResult result, int index)
		{
				usn = result.GetValue<long>("usn", index);

				event_idx = result.GetValue<int>("event_idx", index);
				mission_idx = result.GetValue<int>("mission_idx", index);
				clear_count = result.GetValue<int>("mission_value", index);

				give_item_f = result.GetValue("give_item_f", index) == "Y" ? true : false;
				// A row may lack mission_end_f. In that case end_f is reset to false instead of
				// keeping its earlier value.
				if(result.ContainsKey("mission_end_f", index))
				{
					end_f = result.GetValue("mission_end_f", index) == "Y" ? true : false;	
				}
				else
				{
					end_f = false;
				}

				// Packs both indices into one key, so event 3 with mission 7 gives 307.
				// mission_idx must stay below 100, or keys of neighbouring events collide.
				mission_Key = event_idx * 100 + mission_idx;
		}
}

public class GunRecordInfo
{
		public long usn;
		public int index;
		public string title_info;

		public int win;
		public int lose;
		public int kill;
		public int death;
		public int assist;
		public int headshot;

		public GunRecordInfo() {}

		/// <summary>
		/// Copies each named column of one row into the matching field, with no derived values.
		/// </summary>
		public void SetData(WebProcessor.JSResult result, int _index)
		{
				usn = result.GetValue<long>("usn", _index);
				index = result.GetValue<int>("index", _index);
				title_info = result.GetValue("title_info", _index);
				win = result.GetValue<int>("win", _index);
				lose = result.GetValue<int>("lose", _index);
				kill = result.GetValue<int>("kill", _index);
				death = result.GetValue<int>("death", _index);
				assist = result.GetValue<int>("assist", _index);
				headshot = result.GetValue<int>("headshot", _index);
		}
}

public class GunMissionData : MissionData
{
		public GunMissionData() {}

		public GunMissionData(MissionData src) : base(src)
		{}

		public int related_index;
		public int mission_num;

		public override void SetData(WebProcessor.JSResult result, int index)
		{
				usn = result.GetValue<long>("usn", index);

				related_index = result.GetValue<int>("related_index", index);
				mission_num = result.GetValue<int>("mission_num", index);
				clear_count = result.GetValue<int>("clear_count", index);
				clear_f = result.GetValue("clear_f", index) == "Y" ? true : false;
				end_f = result.GetValue("end_f", index) == "Y" ? true : false;

				// Whether the item was given is not read from the row. It follows end_f.
				give_item_f = end_f;

				// Uses the same packing as event missions, so related_index 12 with mission_num 4
				// gives 1204.
				mission_Key = related_index * 100 + mission_num;
		}
}

public class RewardGunMissionData
{
		public RewardGunMissionData() {}

		public long visn;
		public string vitemcode = string.Empty;
		public bool vitemtype = false;
		public int vgive_count = 0;
		public int up_level = 0;
		public int cur_level = 0;
		public int cur_exp = 0;
		public string part_type;
		public int pre_point = 0;
		public int give_point = 0;
		public int current_stage_id = 0;
		
		public void SetData( JSResult result, int index )
		{
			// visn is filled from the "isn" column, not from a "visn" column.
			visn = result.GetValue<long>( "isn", index );
			vitemcode = result.GetValue("vitemcode", index);
			vitemtype = result.GetValue( "vitemtype", index ) == "Y" ? true : false;
			vgive_count = result.GetValue<int>( "vgive_count", index );
			up_level = result.GetValue<int>( "up_level", index );
			cur_level = result.GetValue<int>( "cur_level", index );
			cur_exp = result.GetValue<int>( "cur_exp", index );
			part_type = result.GetValue("part_type", index);
			pre_point = result.GetValue<int>( "pre_point", index );
			give_point = result.GetValue<int>( "give_point", index );
			current_stage_id = result.GetValue<int>( "current_stage_id", index );
		}
}
