/*
 * Covers the outside services as the game calls them: interstitial ads with their screen blocker,
 * Facebook sign-in with profile data, posting and invites, and the event computers that turn run
 * figures into range events. Each test drives the game's own handlers, then checks the blocker,
 * labels, recorded posts, console text or the logged event list.
 */
using System;
using System.IO;
using Facebook;
using Source.EventLogger;
using TSFacebookUnity;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void AnInterstitialShowsTheBlockerThenRunsItsCallbackOnceClosed()
    {
        int done = 0;
        // With the network on, the callback runs after 0.1 s and the blocker hides. With it off,
        // the callback still runs once, but only after about 10 s.
        ChartboostHandler.showInterstitial(() => done++);
        Assert.True(Up("UIScreenManager/ScreenBlocker"));
        Do("wait 0.1");
        Assert.Equal(1, done);
        Assert.False(Up("UIScreenManager/ScreenBlocker"));
        Do("net off");
        ChartboostHandler.showInterstitial(() => done++);
        Do("wait 10.1");
        Assert.Equal(2, done);
        Assert.False(Up("UIScreenManager/ScreenBlocker"));
    }

    [Fact]
    public void FacebookSignsInWithTheUsersDetailsPictureLikesAndFriendsThenSignsOut()
    {
        Assert.True(FacebookObjectAdapter.Instance.HasInit);
        // Marking the app's page as liked makes HasLikedPage true after sign-in. Clicking the same
        // button again signs out, and with the network off the click still leaves the label on
        // Logout.
        FBStandIn.LikedPageIds.Add(FB.AppId);
        Do("click Settings LoginToFacebook");
        PluginObject.FacebookHelper.FacebookUser user = FacebookGameHandler.Instance.FBUser;
        Assert.Equal("Dela Cruz", user.LastName);
        Assert.Equal(128, user.ProfilePic.width);
        Assert.True(user.HasLikedPage);
        Assert.Equal(new[] { "100000002", "100000003" }, user.FBFriendIds);
        Assert.Equal("User: Juan Dela Cruz", Label("UIScreenManager/Settings/userNameText"));
        Do("click Settings LoginToFacebook", "wait 2.1");
        Assert.False(FacebookGameHandler.Instance.IsLoggedIn);
        Assert.Equal("Login to Facebook", Label("UIScreenManager/Settings/loginText"));
        Do("net off", "click Settings LoginToFacebook");
        Assert.Equal("Logout from Facebook", Label("UIScreenManager/Settings/loginText"));
    }

    [Fact]
    public void PostsNeedASignedInUserAndInvitesAreSentOrCancelled()
    {
        // Console output is captured so the invite results can be checked as written text. The
        // finally block restores standard output for later tests.
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // Posting without sign-in records nothing; after LoginFB a single post carries
            // challenge_brag=100000001.
            Do("click Facebook PostToWall");
            Assert.Empty(FBStandIn.Posts);
            Do("click Facebook LoginFB", "click Facebook PostToWall");
            Assert.Contains("challenge_brag=100000001", Assert.Single(FBStandIn.Posts));
            Do("click Facebook InviteFriends", "set FBStandIn CancelRequests True", "click Facebook InviteFriends");
            Assert.Contains("Request Sent", output.ToString());
            Assert.Contains("Request Cancelled", output.ToString());
        }
        finally
        {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
    }

    [Fact]
    public void ResultComputersLogTheRangeEachFigureFallsIn()
    {
        // Lower bounds are inclusive: 29 falls in 0-30s, 30 starts 30-60s and 300 is 300s-plus.
        // 999 is still below 1000m, and 1000 coins is 1000-plus.
        new TimeEventComputer().LogEvent(29);
        new TimeEventComputer().LogEvent(30);
        new TimeEventComputer().LogEvent(300);
        new DistanceEventComputer().LogEvent(999);
        new CoinEventComputer().LogEvent(1000);
        Assert.Equal(new[] { "run-time-0-30s", "run-time-30-60s", "run-time-300s-plus", "run-distance-500-1000m", "run-coins-1000-plus" }, Events);
    }
}
