/*
 * Runs a fixed script of SelviNia calls through a DrabeRa component against a SelviNiaServer
 * started in this process, printing each callback's result. Main checks the arguments, starts the
 * server, points both Config base URLs at it, creates the component on a new GameObject and runs
 * the engine briefly before printing extIP and country. Each Call then hands a printing callback
 * to one public call and runs EngineHost for 0.1 s before the next, so the calls go out in the
 * order written. State prints the login flags after each change of login.
 */
using System;
using SelviNia;
using UnityEngine;

namespace DrabeRaExample
{
    /// <summary>
    /// The SDK's example: dotnet run --project examples/DrabeRa -- EMAIL PASSWORD SCORE. Starts the
    /// service's stand-in on this machine (port: SELVINIA_PORT, else a free one), creates DrabeRa
    /// as the engine would, and calls each public call in turn.
    /// </summary>
    public static class Program
    {
        const string AppId = "number-puzzle";

        static DrabeRa drabeRa;

        /// <summary>
        /// The callback prefixes the result with the label, for example "logout: " followed by
        /// AAResult's key-value pairs.
        /// </summary>
        static void Call(string what, Action<DrabeRaDelegate> call)
        {
            call(result => Console.WriteLine(what + ": " + result));
            EngineHost.Run(0.1f);
        }

        static void State()
        {
            Console.WriteLine("isLoggedIn " + drabeRa.isLoggedIn() + ", isGuestLogin " + drabeRa.isGuestLogin());
        }

        public static int Main(string[] args)
        {
            double score;
            // Exactly three arguments are required and the score must parse as a double in the
            // current culture; otherwise the usage line goes to stderr and the exit code is 2.
            if (args.Length != 3 || !double.TryParse(args[2], out score))
            {
                Console.Error.WriteLine("usage: DrabeRa EMAIL PASSWORD SCORE");
                return 2;
            }
            string email = args[0], pwd = args[1];
            // Port 0 is used when SELVINIA_PORT is unset; a non-numeric value makes int.Parse
            // throw.
            var server = new SelviNiaServer(int.Parse(Environment.GetEnvironmentVariable("SELVINIA_PORT") ?? "0"));
            server.Start();
            Config.devServerUrl = Config.liveServerUrl = server.Url;
            Console.WriteLine("service stand-in at " + server.Url);

            drabeRa = new GameObject("DrabeRa").AddComponent<DrabeRa>();
            EngineHost.Run(0.1f);
            Console.WriteLine("extIP '" + drabeRa.extIP + "', country '" + drabeRa.country + "'");

            Call("signUpMember", cb => drabeRa.signUpMember(AppId, email, pwd, cb));
            Call("signUpMember again", cb => drabeRa.signUpMember(AppId, email, pwd, cb));
            Call("loginMember, wrong password", cb => drabeRa.loginMember(AppId, email, pwd + "x", cb));
            Call("loginMember", cb => drabeRa.loginMember(AppId, email, pwd, cb));
            State();
            Call("changeDisplayName", cb => drabeRa.changeDisplayName("Player One", cb));
            Call("submitMemberAppScore", cb => drabeRa.submitMemberAppScore(AppId, score, cb));
            Call("retrieveMemberAppScore", cb => drabeRa.retrieveMemberAppScore(AppId, cb));
            Call("recordInAppPurchase", cb => drabeRa.recordInAppPurchase(AppId, "hints x10", cb));
            Call("logout", cb => drabeRa.logout(cb));
            State();
            Call("submitMemberAppScore, logged out", cb => drabeRa.submitMemberAppScore(AppId, score, cb));
            Call("loginAsGuest", cb => drabeRa.loginAsGuest(AppId, cb));
            State();
            Call("submitMemberAppScore, guest", cb => drabeRa.submitMemberAppScore(AppId, score / 2, cb));
            Call("loginFromCommunity", cb => drabeRa.loginFromCommunity(AppId, email, DrabeRa.LOGIN_TYPE_FACEBOOK, cb));
            State();
            Call("retrieveGlobalMemberAppScore", cb => drabeRa.retrieveGlobalMemberAppScore(AppId, 10, cb));
            server.Stop();
            return 0;
        }
    }
}
