/*
 * Accepts HSO values through SetMd5Header and SetSha1Header.
 */
namespace A
{
	public interface MCO
	{
		void SetMd5Header(HSO value);
		void SetSha1Header(HSO value);
	}
}
