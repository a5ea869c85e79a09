public enum Market_Code
{
	None,
	Android,
	iOS,
}
