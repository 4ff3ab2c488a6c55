/*
 * Exercises the persistent core's platform services against test doubles for Google Play Games,
 * the game server, local notifications and the ad client factory. Each fact builds a fresh core
 * through MakeCore, which resets the engine host, installs a device account and a network client,
 * and steps one frame so start-up code runs. The other helpers then drive sign-in, friend lists
 * and server records by pumping EngineHost frames until their callbacks have fired. Several facts
 * share one GameServer between several NetworkController clients, so a player registered by
 * RegisterPlayer is visible to the client under test. The platform and notification doubles are
 * reached through static members, so assertions pick entries by ids that only one fact uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Android;
using Core;
using Core.Network;
using Core.Network.Core;
using Core.Network.Friends;
using Core.SocialAPI;
using GooglePlayGames;
using UnifiedNotifications;
using UnifiedNotifications.Extensions.Android;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using AndroidPlugin = Android.LocalNotifications.LocalNotification;

namespace Game.Tests
{
    /// <summary>
    /// Every fact builds its own core. Login and FriendsList return null when their callback has
    /// not fired within the frames they run.
    /// </summary>
    public class PlatformTests
    {
        // The persistent object as the program builds it, signing in the given device account
        // with the given client of the game's server; no game scene runs.
        private static PersistentCore MakeCore(PlayGamesAccount account, NetworkController controller)
        {
            // Reset comes first so nothing from an earlier fact remains. "MainGame" is registered
            // with an empty builder, so loading it builds nothing.
            EngineHost.Reset();
            EngineHost.RegisterScene("MainGame", () => { });
            var core = Example.Scenes.BuildPersistent(false);
            // The account and controller are set after the core is built but before the first
            // step, so start-up code on that step already sees them.
            PlayGamesPlatform.deviceAccount = account;
            core.networkController = controller;
            // One frame of 0.1 s lets the new components start.
            EngineHost.Step(0.1f);
            return core;
        }

        /// <summary>
        /// The device account has id g1, and any profiles passed in become its platform friends.
        /// </summary>
        private static PlayGamesAccount Ann(params PlayGamesUserProfile[] friends)
        {
            return new PlayGamesAccount("g1", "Ann", "ann@mail.test", friends);
        }

        private static PlayGamesUserProfile Bob()
        {
            // The avatar is its own Texture2D instance, which the facts compare by reference with
            // Assert.Same.
            return new PlayGamesUserProfile("g2", "Bob", new Texture2D(4, 2), UserState.Online);
        }

        /// <summary>
        /// Registers a player on the shared server by sending its Google Play link and friend ids
        /// through a new client. The returned client carries the level set here and the profile id
        /// the server gave it.
        /// </summary>
        private static NetworkController RegisterPlayer(GameServer server, string googleId, string name, int level, params string[] friendIds)
        {
            var client = new NetworkController(server) { level = level };
            client.SendFriends("GooglePlay", googleId, name, name + "@mail.test", friendIds, true, (s, l, a) => { });
            return client;
        }

        /// <summary>
        /// Starts a sign-in from the settings screen and runs 5 frames of 0.1 s. The result stays
        /// null if the callback has not fired by then.
        /// </summary>
        private static LoginResult? Login(PersistentCore core)
        {
            LoginResult? result = null;
            core.socialManager.TryLogin(SocialNetwork.GooglePlay, r => result = r, ConnectionSource.Settings);
            EngineHost.Run(5, 0.1f);
            return result;
        }

        /// <summary>
        /// Runs 20 frames of 0.1 s so the friend sync with the server can finish before the list is
        /// read.
        /// </summary>
        private static List<Friend> FriendsList(PersistentCore core)
        {
            List<Friend> friends = null;
            ((IFriendsManager)core.GetComponent<NetworkFriendsManager>()).GetFriendsList(f => friends = f);
            EngineHost.Run(20, 0.1f);
            return friends;
        }

        /// <summary>
        /// Returns the Google Play record the server holds for this client, or null if there is
        /// none. It relies on GetFriends calling back before it returns, because networks is read
        /// right after the call.
        /// </summary>
        private static NetworkInfo ServerRecord(NetworkController client)
        {
            NetworkInfo[] networks = null;
            client.GetFriends(true, (s, n, f) => networks = n);
            return networks.SingleOrDefault(n => n.network == SocialNetwork.GooglePlay);
        }

        // N1
        [Fact]
        public void SignInGivesIdentityFriendsAndAvatarsAndGameCenterIsUnavailable()
        {
            var bob = Bob();
            var core = MakeCore(Ann(bob), new NetworkController());
            var social = core.socialManager;
            var changes = new List<LoginResult>();
            // The handler is attached before any frames run, so it also records the silent sign-in
            // attempt made at start.
            social.onLoginStateChanged += (n, r) => changes.Add(r);

            EngineHost.Run(5, 0.1f);
            // The silent sign-in at start fails: the account never signed in with the dialog.
            Assert.Equal(new[] { LoginResult.Failed }, changes);
            Assert.Equal(SocialNetworkState.LoggedOut, social.GetNetworkState(SocialNetwork.GooglePlay));

            Assert.Equal(LoginResult.OK, Login(core));
            Assert.Equal(SocialNetworkState.LoggedIn, social.GetNetworkState(SocialNetwork.GooglePlay));
            Assert.Equal(ConnectionSource.Settings, social.connectionSource);
            // Game Center is listed as supported even though its state on this platform is
            // Unavailable, as checked further down.
            Assert.Equal(new[] { SocialNetwork.GooglePlay, SocialNetwork.GameCenter }, social.allSupportedNetworks);

            var self = social.GetSelfUserData(SocialNetwork.GooglePlay, false);
            Assert.Equal(new[] { "g1", "Ann", "ann@mail.test" }, new[] { self.userID, self.name, self.email });
            // Passing true yields an empty email for the same account, while the false call
            // returns the stored address.
            Assert.Equal(string.Empty, social.GetSelfUserData(SocialNetwork.GooglePlay, true).email);

            UserData[] users = null;
            social.GetFriends(SocialNetwork.GooglePlay, (ok, u) => users = u);
            Assert.Equal("Bob", users.Single().name);
            Texture2D avatar = null;
            // The avatar is looked up by the friend's platform id and must be the very texture
            // held by the profile.
            social.GetAvatarPicture(SocialNetwork.GooglePlay, "g2", t => avatar = t);
            Assert.Same(bob.image, avatar);

            Assert.Equal(SocialNetworkState.Unavailable, social.GetNetworkState(SocialNetwork.GameCenter));
            LoginResult? gameCenter = null;
            // No frames run between the call and the check, so the Failed result reaches the
            // callback before TryLogin returns.
            social.TryLogin(SocialNetwork.GameCenter, r => gameCenter = r, ConnectionSource.FriendList);
            Assert.Equal(LoginResult.Failed, gameCenter);
            Assert.Null(social.GetSelfUserData(SocialNetwork.GameCenter, false));
        }

        // N1: sign-in fails without an account on the device.
        [Fact]
        public void SignInWithoutDeviceAccountFails()
        {
            // With a null device account, the platform has nothing to sign in with.
            var core = MakeCore(null, new NetworkController());

            Assert.Equal(LoginResult.Failed, Login(core));
            Assert.Equal(SocialNetworkState.LoggedOut, core.socialManager.GetNetworkState(SocialNetwork.GooglePlay));
            Assert.Null(core.socialManager.GetSelfUserData(SocialNetwork.GooglePlay, false));
        }

        // N2
        [Fact]
        public void ScoresAchievementsAndLeaderboardWindowsReachGooglePlay()
        {
            var core = MakeCore(Ann(), new NetworkController());
            var social = core.socialManager;
            var gpg = PlayGamesPlatform.Instance;

            // A score reported before login never reaches the platform, not even after the later
            // login: only 300 and 450 are found below.
            social.ReportScore(SocialNetwork.GooglePlay, 5, "board-n2");
            Assert.DoesNotContain(gpg.reportedScores, s => s.leaderboardId == "board-n2");

            Login(core);
            social.ReportScore(SocialNetwork.GooglePlay, 300, "board-n2");
            // The extra argument 42 reaches the platform as the string metadata "42".
            social.ReportScore(SocialNetwork.GooglePlay, 450, "board-n2", 42);
            social.ReportAchievement(SocialNetwork.GooglePlay, "ach-n2", 50f);
            social.ShowAchievementsWindow(SocialNetwork.GooglePlay);
            social.ShowLeaderboardWindow(SocialNetwork.GooglePlay, "board-n2", TimeScope.Week);

            var scores = gpg.reportedScores.Where(s => s.leaderboardId == "board-n2").ToArray();
            Assert.Equal(new long[] { 300, 450 }, scores.Select(s => s.score));
            Assert.Equal("42", scores[1].metadata);
            Assert.Equal(50.0, gpg.achievementProgress["ach-n2"]);
            // Only the last two shown screens are compared, so screens shown before this fact do
            // not matter. The TimeScope.Week window is recorded as "Weekly".
            Assert.Equal(new[] { "Achievements", "Leaderboard board-n2 Weekly" }, gpg.shownScreens.Skip(gpg.shownScreens.Count - 2));
        }

        // N3, and the server has no record yet: the email is asked for and stored.
        [Fact]
        public void LoginDuringGameSyncsFriendsAndHandsThemToTheGame()
        {
            var server = new GameServer();
            // This player is already on the server with level 7 and no friends; the friend entry
            // must report that level.
            var bobClient = RegisterPlayer(server, "g2", "Bob", 7);
            var bob = Bob();
            // The second platform friend, g3, has no player on the server, so the friends list
            // holds only one entry.
            var core = MakeCore(Ann(bob, new PlayGamesUserProfile("g3", "Cid", null, UserState.Offline)), new NetworkController(server));
            var friends = (IFriendsManager)core.GetComponent<NetworkFriendsManager>();

            // Jobs started before login send nothing: after 10 frames the server still has no
            // Google Play record for this client.
            friends.StartInGameJobs();
            EngineHost.Run(10, 0.1f);
            Assert.Null(ServerRecord(core.networkController));

            Login(core);
            var list = FriendsList(core);

            var record = ServerRecord(core.networkController);
            // After login the sync stored the account's id, name and email.
            Assert.Equal(new[] { "g1", "Ann", "ann@mail.test" }, new[] { record.networkId, record.name, record.email });
            var friend = list.Single();
            // The friend entry joins server data (profile id, level) with platform data (network
            // id, name, avatar).
            Assert.Equal(new object[] { "g2", bobClient.profileId, 7, "Bob" }, new object[] { friend.networkId, friend.profileId, friend.level, friend.name });
            Assert.Same(bob.image, friend.avatar.texture);
        }

        // Friends sync: data the server already holds is not sent again.
        [Fact]
        public void SyncSendsNothingWhenServerHoldsTheSameData()
        {
            var server = new GameServer();
            RegisterPlayer(server, "g2", "Bob", 3);
            // This client already registered id g1 with friend g2 on the server, so the sync after
            // login finds nothing to send.
            var ann = RegisterPlayer(server, "g1", "Ann", 1, "g2");
            var core = MakeCore(Ann(Bob()), ann);
            Login(core);

            // The sync reports this decision only as log lines, so console output is captured. The
            // finally block puts the real writer back even if running frames throws.
            var output = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                ((IFriendsManager)core.GetComponent<NetworkFriendsManager>()).StartInGameJobs();
                EngineHost.Run(20, 0.1f);
            }
            finally
            {
                Console.SetOut(output);
            }
            // The two log lines distinguish a skipped send from an attempted one.
            Assert.Contains("No need to send data for social network GooglePlay", log.ToString());
            Assert.DoesNotContain("Trying to send friends", log.ToString());
        }

        // Friends sync: the account belongs to another player; this client moves to that player and the sync stops.
        [Fact]
        public void SyncConflictMovesClientToOwnerAndStops()
        {
            var server = new GameServer();
            RegisterPlayer(server, "g2", "Bob", 3);
            // Another client already owns id g1 on the server, while the core's new client gets a
            // profile of its own.
            var otherDevice = RegisterPlayer(server, "g1", "Ann", 9, "g2");
            var core = MakeCore(Ann(Bob()), new NetworkController(server));
            Login(core);

            ((IFriendsManager)core.GetComponent<NetworkFriendsManager>()).StartInGameJobs();
            var list = FriendsList(core);

            // After the conflict, the core's client holds the owner's profile id and the friends
            // list comes back empty.
            Assert.Equal(otherDevice.profileId, core.networkController.profileId);
            Assert.Empty(list);
        }

        // Friends sync: the player is linked to another account of the network; it is skipped and the sync goes on.
        [Fact]
        public void SyncSkipsNetworkWhenAnotherIdIsUsed()
        {
            var server = new GameServer();
            RegisterPlayer(server, "g2", "Bob", 3);
            // This client is linked to g-old for Google Play, which differs from the signed-in g1
            // account.
            var client = RegisterPlayer(server, "g-old", "Old", 2, "g2");
            var core = MakeCore(Ann(Bob()), client);
            Login(core);

            ((IFriendsManager)core.GetComponent<NetworkFriendsManager>()).StartInGameJobs();
            var list = FriendsList(core);

            // The server record keeps the old id, yet the friends list is still built with the
            // platform friend.
            Assert.Equal("g-old", ServerRecord(client).networkId);
            Assert.Equal("Bob", list.Single().name);
        }

        // N4
        [Fact]
        public void NotificationsAreScheduledPresentedCancelledAndCleared()
        {
            // Notifications work without any device account.
            var core = MakeCore(null, new NetworkController());
            var manager = core.GetComponent<NotificationsManager>();

            var daily = manager.CreateLocalNotification();
            daily.title = "Gym";
            daily.message = "Your visitors wait";
            // The Android extension carries the repeat interval and ticker, which appear on the
            // plugin's pending entry.
            var android = daily.GetExtension<INotificationExtensionAndroid>(true);
            android.repeatInterval = TimeSpan.FromDays(1);
            android.ticker = "tick";
            // Scheduled an hour ahead, it sits in the plugin's pending list rather than the shown
            // list.
            manager.ScheduleLocalNotification("n4-daily", DateTime.UtcNow.AddHours(1), daily, true);

            var now = manager.CreateLocalNotification();
            now.title = "Done";
            // Presented at once, this one appears in the plugin's shown list.
            manager.PresentLocalNotificationNow("n4-now", now);

            var pending = AndroidPlugin.pending.Single(e => e.id == "n4-daily");
            Assert.Equal(TimeSpan.FromDays(1), pending.interval);
            Assert.Equal("tick", pending.data.ticker);
            Assert.Equal("Your visitors wait", pending.data.message);
            Assert.Equal("Done", AndroidPlugin.shown.Single(e => e.id == "n4-now").data.title);

            // Cancelling removes the pending entry, and ClearLocalNotifications(false, true) then
            // empties the shown list.
            manager.CancelLocalNotification("n4-daily", true, false);
            Assert.DoesNotContain(AndroidPlugin.pending, e => e.id == "n4-daily");
            manager.ClearLocalNotifications(false, true);
            Assert.Empty(AndroidPlugin.shown);
        }

        // N5: the factory is internal and its caller (the ad plugin's API) is absent, so it is reached by reflection.
        [Fact]
        public void AdClientFactoryChoosesAndroidClient()
        {
            // The type is found by name in the assembly that holds PersistentCore, and its static
            // non-public method is invoked with no arguments.
            var factory = typeof(PersistentCore).Assembly.GetType("AppodealAds.Unity.AppodealAdsClientFactory");
            var client = factory.GetMethod("GetAppodealAdsClient", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Assert.IsType<AndroidAppodealClient>(client);
        }
    }
}
