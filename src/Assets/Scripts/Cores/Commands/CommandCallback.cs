/*
 * Callback type invoked with the Command it concerns, returning nothing.
 */
namespace Assets.Scripts.Cores.Commands
{
	public delegate void CommandCallback(Command command);
}
