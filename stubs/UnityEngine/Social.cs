// Stand-in for Unity's engine: Social and the social platform interfaces.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; private set; }
        public static ILocalUser localUser { get; private set; }

        static Social()
        {
            ResetState();
        }

        // Play Games' Activate makes itself the active platform through this.
        internal static void SetActive(ISocialPlatform platform, ILocalUser user)
        {
            Active = platform;
            localUser = user;
        }

        internal static void ResetState()
        {
            SetActive(new LocalSocialPlatform(), new LocalSocialUser());
        }
    }

    // The platform before any service activates: no sign-in service, so nobody signs in.
    class LocalSocialPlatform : ISocialPlatform
    {
    }

    class LocalSocialUser : ILocalUser
    {
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }
    }
}
