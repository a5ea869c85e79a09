/*
 * Friend list tabs; Count is 8, and None sits past it at 9.
 */
namespace Assets.Scripts.User
{
	public enum FriendTab
	{
		Normal,
		LikeFriend,
		AnswerList,
		RequestList,
		Kakao,
		SearchUser,
		Facebook,
		AllFriendList,
		Count,
		None
	}
}
