/// <summary>
/// One finished match as the web server stores it: who played which character and weapon, how
/// long, the kills, deaths and hits, and which game, season and room it was.
/// </summary>
public class GameSaveData
{
	public long usn;
	public string char_itemcode = string.Empty;
	public long char_isn;
	public string arms_itemcode = string.Empty;
	public long arms_isn;
	public int playtime;
	public int kills;
	public int assist;
	public int death;
	public int headshot;
	public int head_hit;
	public int chest_hit;
	public int hit_count;
	public int game_type_index;
	public int clear_rate;
	public int season_no;
	public int pvp_team;
	public uint pvp_room_no;
	public int pvp_logtype;
}
