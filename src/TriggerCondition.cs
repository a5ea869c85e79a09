using UnityEngine;

/// <summary>
/// What sets a GameTrigger off. While checking, a subclass calls OnTrigger when its condition
/// is met; that completes the condition and tells the trigger who set it off.
/// </summary>
public class TriggerCondition : MonoBehaviour
{
	public event TriggerHandler OnCondition;

	private bool _checking;
	private bool _completed;

	// The name the condition type is listed under.
	public string conditionname
	{
		get
		{
			object[] attributes = GetType().GetCustomAttributes(typeof(TriggerConditionName), false);
			return attributes.Length > 0 ? ((TriggerConditionName)attributes[0]).Name : GetType().Name;
		}
	}

	private void Start()
	{
		OverrideStart();
	}

	public virtual void OverrideStart()
	{
		_checking = false;
		_completed = false;
	}

	public virtual void StartChecking()
	{
		_checking = true;
		_completed = false;
	}

	// True once checking has stopped and the trigger may switch off.
	public virtual bool StopChecking()
	{
		_checking = false;
		return true;
	}

	public virtual void Restart()
	{
		_checking = false;
		_completed = false;
	}

	public bool isCompleted()
	{
		return _completed;
	}

	public void OnTrigger(GameActor instigator)
	{
		if (!_checking)
			return;
		_completed = true;
		if (OnCondition != null)
			OnCondition(instigator);
	}
}
