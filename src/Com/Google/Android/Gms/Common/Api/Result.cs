namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// Every result type exposes its status through getStatus.
	/// </summary>
	public interface Result
	{
		// Return the status for this result.
		Status getStatus();
	}
}
