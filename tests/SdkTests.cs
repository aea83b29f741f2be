using System.Collections.Generic;
using SelviNia;
using UnityEngine;
using Xunit;

/// <summary>The SDK's calls, through DrabeRa and the service's stand-in on this machine.</summary>
public class SdkTests : System.IDisposable
{
    const string App = "puzzle";
    readonly SelviNiaServer server = new SelviNiaServer(0);
    readonly DrabeRa drabeRa;

    public SdkTests()
    {
        server.Start();
        Config.devServerUrl = Config.liveServerUrl = server.Url;
        // Clearing the member keeps a login from one test out of the next.
        ServiceInit.member = null;
        EngineHost.Clear();
        drabeRa = new GameObject("DrabeRa").AddComponent<DrabeRa>();
        // This gives the start-up lookup time to finish before any test reads it.
        EngineHost.Run(0.1f);
    }

    public void Dispose()
    {
        server.Stop();
    }

    Dictionary<string, string> Call(System.Action<DrabeRaDelegate> call)
    {
        AAResult answer = null;
        call(result => answer = result);
        // The reply must arrive within 0.05 seconds, or answer stays null and reading its value
        // throws.
        EngineHost.Run(0.05f);
        return answer.value;
    }

    [Fact]
    public void LookupAtStartEndsEmptyWhereNoHostIsReached()
    {
        // Where no host is reached, the lookup ends with an empty IP and no country.
        Assert.Equal("", drabeRa.extIP);
        Assert.Null(drabeRa.country);
        Assert.Equal(server.Url, Config.serverUrl);
    }

    [Fact]
    public void GuestLoginThenLogout()
    {
        var guest = Call(cb => drabeRa.loginAsGuest(App, cb));
        Assert.Equal("Success", guest["Status"]);
        Assert.Equal(guest["aaid"], ServiceInit.member.aaid);
        Assert.True(drabeRa.isLoggedIn() && drabeRa.isGuestLogin());

        Assert.Equal("Success", Call(cb => drabeRa.logout(cb))["Status"]);
        Assert.False(drabeRa.isLoggedIn() || drabeRa.isGuestLogin());
    }

    [Fact]
    public void CommunityLoginKeepsOneMemberPerEmailAndType()
    {
        var first = Call(cb => drabeRa.loginFromCommunity(App, "kim@example.com", DrabeRa.LOGIN_TYPE_FACEBOOK, cb));
        var again = Call(cb => drabeRa.loginFromCommunity(App, "kim@example.com", DrabeRa.LOGIN_TYPE_FACEBOOK, cb));
        var other = Call(cb => drabeRa.loginFromCommunity(App, "kim@example.com", DrabeRa.LOGIN_TYPE_GAMECENTER_GOOGLE, cb));
        // The same email gets one member per login type, so a different type makes a new member.
        Assert.Equal(first["aaid"], again["aaid"]);
        Assert.NotEqual(first["aaid"], other["aaid"]);
        Assert.True(drabeRa.isLoggedIn() && !drabeRa.isGuestLogin());
    }

    [Fact]
    public void SignUpRefusesATakenEmailAndLoginAWrongPassword()
    {
        Assert.Equal("Success", Call(cb => drabeRa.signUpMember(App, "lee@example.com", "pw1", cb))["Status"]);
        Assert.Equal("Failed", Call(cb => drabeRa.signUpMember(App, "lee@example.com", "pw2", cb))["Status"]);
        // A taken email and an empty email are both refused.
        Assert.Equal("Failed", Call(cb => drabeRa.signUpMember(App, "", "pw2", cb))["Status"]);
        // Logout is not waited on here, so the wrong-password login that follows runs right after
        // it.
        drabeRa.logout(r => { });

        var wrong = Call(cb => drabeRa.loginMember(App, "lee@example.com", "pw2", cb));
        Assert.Equal("Failed", wrong["Status"]);
        Assert.False(drabeRa.isLoggedIn());
        Assert.Equal("lee@example.com", Call(cb => drabeRa.loginMember(App, "lee@example.com", "pw1", cb))["email"]);
        Assert.True(drabeRa.isLoggedIn());
    }

    [Fact]
    public void ScoresKeepTheBestAndNeedAMember()
    {
        // Without a login, submitting a score fails.
        Assert.Equal("Failed", Call(cb => drabeRa.submitMemberAppScore(App, 10, cb))["Status"]);
        Call(cb => drabeRa.signUpMember(App, "max@example.com", "pw", cb));
        Call(cb => drabeRa.changeDisplayName("Max", cb));
        Call(cb => drabeRa.submitMemberAppScore(App, 300, cb));
        Call(cb => drabeRa.submitMemberAppScore(App, 200, cb));
        // Only the best score is kept, so 200 does not replace 300.
        Assert.Equal("300", Call(cb => drabeRa.retrieveMemberAppScore(App, cb))["score"]);
        Assert.Equal("Max", ServiceInit.member.displayName);
    }

    [Fact]
    public void TopScoresAreBestFirstWithinTheLimit()
    {
        foreach (var (email, score) in new[] { ("a@x.org", 5), ("b@x.org", 50), ("c@x.org", 20) })
        {
            Call(cb => drabeRa.signUpMember(App, email, "pw", cb));
            Call(cb => drabeRa.changeDisplayName(email.Substring(0, 1), cb));
            Call(cb => drabeRa.submitMemberAppScore(App, score, cb));
        }
        // Scores come best first and are cut to the limit of 2. Each score is serialized as a
        // float, for example 50.0.
        Assert.Equal("[{\"displayName\":\"b\",\"score\":50.0},{\"displayName\":\"c\",\"score\":20.0}]",
            Call(cb => drabeRa.retrieveGlobalMemberAppScore(App, 2, cb))["scores"]);
    }

    [Fact]
    public void RecordsPurchasesOfTheMember()
    {
        Call(cb => drabeRa.loginAsGuest(App, cb));
        Call(cb => drabeRa.recordInAppPurchase(App, "hints x10", cb));
        // The count covers every purchase this member has recorded, 2 here.
        Assert.Equal("2", Call(cb => drabeRa.recordInAppPurchase(App, "no ads", cb))["purchases"]);
    }
}
