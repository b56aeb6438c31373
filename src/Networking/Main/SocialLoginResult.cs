/*
 * Outcomes of a social login: not changed, linked, needing confirmation, or switched.
 */
namespace Networking.Main
{
	public enum SocialLoginResult
	{
		NotChanged,
		Linked,
		NeedConfirmation,
		Switched
	}
}
