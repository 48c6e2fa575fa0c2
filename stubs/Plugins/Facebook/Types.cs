// Stand-in for the Facebook Unity SDK types that the interfaces copied in src/Facebook name; no game code
// calls Facebook, so they are only types.
namespace Facebook.Unity
{
	public class AccessToken { }

	public interface IFacebook { }

	public interface IFacebookCallbackHandler { }

	public interface IAppInviteResult : IResult { }
}
