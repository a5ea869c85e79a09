using UnityEngine;

/// <summary>
/// The input slots a controller fills for its character, one per EInputCommand. Player controls and
/// AI controllers set them; the character reads them.
/// </summary>
public class GameInput : MonoBehaviour
{
	public const int CommandCount = 12;

	public InputValue[] Inputs;
	public bool bClearActionButton;
	// Helper inputs belong to AI-driven characters and are never fed by touch controls.
	public bool bHelperInput;
	public float fInputSensitivity = 1.0f;

	private void Awake()
	{
		Inputs = new InputValue[CommandCount];
		for (int i = 0; i < Inputs.Length; ++i)
			Inputs[i] = new InputValue();
		// Fire and weapon change go through the character's action state machine.
		Inputs[(int)EInputCommand.Fire1].strFsmCommand = "Check_Fire";
		Inputs[(int)EInputCommand.ChangeWeapon].strFsmCommand = "Check_ChangeWeapon";
	}

	public bool GetButton(EInputCommand command)
	{
		int index = (int)command;
		return index >= 0 && index < Inputs.Length && Inputs[index].bOn;
	}

	public void SetButton(EInputCommand command, bool bOn)
	{
		int index = (int)command;
		if (index >= 0 && index < Inputs.Length)
			Inputs[index].bOn = bOn;
	}

	public void SetInputSensitivity(float sensitivity)
	{
		fInputSensitivity = sensitivity;
	}

	// The player's controller clears the buttons before it reads the controls again, so that a held
	// button stays set through the characters' updates of the frame after.
	public void ClearButtons()
	{
		if (!bClearActionButton)
			return;
		foreach (InputValue input in Inputs)
			input.bOn = false;
	}
}
