/*
 * Byte-backed operation modes: Disabled is 0, Background 1, Normal 2.
 */
namespace CodeStage.AdvancedFPSCounter
{

	public enum AFPSCounterOperationMode : byte
	{
		Disabled = 0,
		Background = 1,
		Normal = 2
	}

}
