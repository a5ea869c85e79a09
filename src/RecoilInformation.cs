using System;

/// <summary>
/// A weapon's four kinds of recoil: the aim kicked up, to the side and back, and the spread widened.
/// </summary>
[Serializable]
public class RecoilInformation
{
	public s_Recoil upRecoil;
	public s_Recoil sideRecoil;
	public s_Recoil backRecoil;
	public s_Recoil spreadRecoil;
}
