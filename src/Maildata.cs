/// <summary>
/// A mail listed in a mailbox category, by its seq in User.MailDatas.
/// </summary>
public class Maildata
{
	public long dataseq;

	public Maildata(long _dataseq)
	{
		dataseq = _dataseq;
	}
}
