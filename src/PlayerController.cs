using UnityEngine;

/// <summary>
/// The local player's controller: every frame it hands the commands pressed on the character's
/// input (touch buttons, or whatever set them) to the character, then releases them.
/// </summary>
public class PlayerController : Controller
{
	// The enemy under the player's aim, as far as the current weapon reaches.
	public override GameActor GetTargetEnemy()
	{
		if (controlledCharacter == null || controlledCharacter.currentWeapon == null)
			return null;
		RaycastHit hit;
		if (!Physics.Raycast(controlledCharacter.GetViewLocation(), controlledCharacter.GetAimDirection(), out hit, controlledCharacter.currentWeapon.fMaxRange))
			return null;
		GameActor actor = GameActor.toActor(hit.collider.gameObject);
		return actor != null && !actor.IsDead() && !controlledCharacter.IsSameTeam(actor) ? actor : null;
	}

	private void Update()
	{
		if (controlledCharacter == null || Pause || controlledCharacter.IsDead())
			return;
		GameInput input = controlledCharacter.GameInput;
		if (input == null || input.Inputs == null)
			return;
		for (int i = 0; i < input.Inputs.Length; ++i)
		{
			if (!input.Inputs[i].bOn)
				continue;
			controlledCharacter.OnInput((EInputCommand)i, input.Inputs[i]);
			// Fire stays held while the button is down; the rest are one-shot commands.
			if (i != (int)EInputCommand.Fire1 && i != (int)EInputCommand.Interaction)
				input.Inputs[i].bOn = false;
		}
	}
}
