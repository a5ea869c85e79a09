using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// The local player's controller. Every frame it turns the held touch controls into the
/// character's input (fire, weapon change, a skill slot, the gun skill, the move button of a
/// direction, fast back, the bomb button, a drag for turning) and hands every pressed command to
/// the character, and the reload button's command with them. The input is cleared before the
/// controls are read again.
/// </summary>
public class PlayerController : Controller
{
	// Reload has no input slot; the button sends its command straight to the character.
	private readonly InputValue _reloadCommand = new InputValue { bOn = true, strFsmCommand = "Check_Reload" };
	private int _dragFingerId = -1;
	private Vector2 _dragLastPosition;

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
		if (controlledCharacter == null || controlledCharacter.GameInput == null)
			return;
		GameInput input = controlledCharacter.GameInput;
		input.ClearButtons();
		if (Pause || controlledCharacter.IsDead())
			return;
		if (GameUI.instance != null && GameUI.instance.controller != null)
			ReadControls(GameUI.instance, input);
		ReadDrag(input);
		for (int i = 0; i < input.Inputs.Length; ++i)
		{
			if (input.Inputs[i].bOn)
				controlledCharacter.OnInput((EInputCommand)i, input.Inputs[i]);
		}
	}

	private static bool IsPressed(Component control)
	{
		if (control == null || !control.gameObject.activeInHierarchy)
			return false;
		ActionButton button = control.GetComponent<ActionButton>();
		return button != null && button.bPress;
	}

	private void ReadControls(GameUI ui, GameInput input)
	{
		ControlType controls = ui.controller;
		if (IsPressed(controls.btnFire))
			input.SetButton(EInputCommand.Fire1, true);
		if (IsPressed(ui.uiChangeWeapon))
			input.SetButton(EInputCommand.ChangeWeapon, true);
		// A skill slot's index is the skill's index in the character's skill list.
		for (int i = 0; ui.uiSkillSlot != null && i < ui.uiSkillSlot.Length; ++i)
		{
			UIButton skillButton = ui.uiSkillSlot[i].uiSkillBtn;
			if (skillButton == null || !skillButton.isEnabled || !IsPressed(skillButton))
				continue;
			input.Inputs[(int)EInputCommand.SkillUse].bOn = true;
			input.Inputs[(int)EInputCommand.SkillUse].iValue = i;
			break;
		}
		if (ui.uiGunSkillSlot != null && IsPressed(ui.uiGunSkillSlot.btn_Normal))
			UseGunSkill(input);
		if (controls.btnMove != null)
		{
			// The button's index is the direction code: 0 forward, 1 left, 2 right, 3 back.
			for (int i = 0; i < controls.btnMove.Length; ++i)
			{
				if (controls.btnMove[i] == null || !controls.btnMove[i].isEnabled || !IsPressed(controls.btnMove[i]))
					continue;
				input.Inputs[(int)EInputCommand.Move].bOn = true;
				input.Inputs[(int)EInputCommand.Move].iValue = i;
				break;
			}
		}
		if (controls.objFastBack != null && IsPressed(controls.objFastBack.transform))
			input.SetButton(EInputCommand.FastBackRotation, true);
		if ((controls.objBombInstall != null && IsPressed(controls.objBombInstall.transform)) || (controls.objBombDefuse != null && IsPressed(controls.objBombDefuse.transform)))
			input.SetButton(EInputCommand.Interaction, true);
		if (controls.objReload != null && IsPressed(controls.objReload.transform))
			controlledCharacter.OnInput(EInputCommand.None, _reloadCommand);
	}

	// The gun skill button uses the current weapon's gun skill; gun skills follow the slot skills.
	private void UseGunSkill(GameInput input)
	{
		dfSkillManager skills = controlledCharacter.skillManager;
		dfWeaponInfo weapon = controlledCharacter.currentWeapon != null ? Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(controlledCharacter.currentWeapon.iFactoryIndex) : null;
		for (int i = skills.skillCount; weapon != null && i < skills.skillCount + skills.gunSkillCount; ++i)
		{
			if (skills.GetSkillByIndex(i).iFactoryIndex != weapon.gunSkillInfo.skillFactoryIndex)
				continue;
			input.Inputs[(int)EInputCommand.SkillUse].bOn = true;
			input.Inputs[(int)EInputCommand.SkillUse].iValue = i;
			return;
		}
	}

	// A finger that is not on a button turns the character by how far it moved this frame: a drag
	// across the whole screen's width turns it by the sensitivity, in degrees.
	private void ReadDrag(GameInput input)
	{
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);
			if (GameUI.instance != null && GameUI.instance.CheckID(touch.fingerId))
				continue;
			Vector2 delta = touch.fingerId == _dragFingerId ? touch.position - _dragLastPosition : Vector2.zero;
			_dragFingerId = touch.fingerId;
			_dragLastPosition = touch.position;
			if (delta != Vector2.zero)
			{
				InputValue axis = input.Inputs[(int)EInputCommand.AxisRotation];
				axis.bOn = true;
				axis.vAxis = delta / Screen.width * input.fInputSensitivity;
			}
			return;
		}
		_dragFingerId = -1;
	}
}
