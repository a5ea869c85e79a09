/// <summary>
/// Callback receiving the stResult_IAB_Flow of an IAB flow.
/// </summary>
public delegate void Delegate_IAB_Flow(stResult_IAB_Flow result);
