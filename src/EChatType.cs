/// <summary>
/// The chat channels; the values are the chat contents codes the lobby server sends and index
/// PopChat's grids.
/// </summary>
public enum EChatType
{
	All,
	Clan,
	Whisper,
}
