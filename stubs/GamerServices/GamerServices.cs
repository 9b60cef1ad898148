// Stand-in for the console's sign-in and marketplace services (Xbox LIVE), which are not rebuilt.
// The game stays a trial: nobody is signed in, and ShowMarketplace and ShowSignIn buy and sign in
// nothing. Only a test may set IsTrialMode.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// Nobody is signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex player]
        {
            get { return null; }
        }
    }
}
