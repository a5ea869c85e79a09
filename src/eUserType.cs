/// <summary>
/// User kinds; Self aliases MyUser, so both have the value 0.
/// </summary>
public enum eUserType
{
	MyUser,
	FriendUser,
	Self = MyUser
}
