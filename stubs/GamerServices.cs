// Stand-in for Xbox LIVE in Microsoft.Xna.Framework.GamerServices (XNA 4.0): the Guide, signed-in gamers
// and their privileges, which MonoGame does not have. Nobody signs in, no Guide screen ever shows, and the
// game stays in trial mode (unpaid); only a test's own call to Guide.SetTrialModeForTests changes that.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    #region GamerServicesComponent

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    #endregion

    #region Guide

    public static class Guide
    {
        private static volatile bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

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

        /// <summary>
        /// For tests only: true keeps the trial (the default), false unlocks the full game.
        /// </summary>
        internal static void SetTrialModeForTests(bool trialMode)
        {
            isTrialMode = trialMode;
        }
    }

    #endregion

    #region Gamers

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public sealed class SignedInGamerCollection
    {
        // Nobody is signed in.
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    // Never made: nobody signs in.
    public sealed class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }

        public GamerPrivileges Privileges
        {
            get { return new GamerPrivileges(); }
        }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public sealed class GamerProfile
    {
        public Stream GetGamerPicture()
        {
            throw new NotSupportedException("There are no gamer pictures without Xbox LIVE.");
        }
    }

    public class GamerPrivilegeException : Exception
    {
    }

    #endregion
}
