// Plain stand-in for the SelviNia sign-in and score service that the SDK in src/SelviNia calls.
// A small HTTP server on this machine (127.0.0.1, its port a setting) answering each request from
// what it was sent and what it holds in memory: members, display names, best scores and purchases.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using LitJson;

namespace SelviNia
{
    public class SelviNiaServer
    {
        class Account
        {
            public string aaid, email, pwd, isGuest, displayName, loginType;
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<Account> accounts = new List<Account>();
        readonly Dictionary<string, double> bestScores = new Dictionary<string, double>();
        readonly List<string[]> purchases = new List<string[]>();

        public string Url { get; }

        /// <summary>Port 0 takes a free port of this machine.</summary>
        public SelviNiaServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                NameValueCollection form;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
                JsonData answer;
                lock (accounts)
                {
                    answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), form);
                }
                byte[] body = System.Text.Encoding.UTF8.GetBytes(answer.ToJson());
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static JsonData Failed(string message)
        {
            var answer = new JsonData();
            answer["Status"] = "Failed";
            answer["Message"] = message;
            return answer;
        }

        static JsonData Success()
        {
            var answer = new JsonData();
            answer["Status"] = "Success";
            return answer;
        }

        static JsonData Member(Account account)
        {
            JsonData answer = Success();
            answer["aaid"] = account.aaid;
            answer["isGuest"] = account.isGuest;
            answer["email"] = account.email;
            answer["displayName"] = account.displayName;
            return answer;
        }

        Account Join(string email, string pwd, string isGuest, string loginType)
        {
            var account = new Account { aaid = Guid.NewGuid().ToString("N"), email = email, pwd = pwd, isGuest = isGuest, loginType = loginType };
            account.displayName = (email ?? "Guest").Split('@')[0] + "-" + account.aaid.Substring(0, 4);
            accounts.Add(account);
            return account;
        }

        JsonData Answer(string path, NameValueCollection form)
        {
            string email = form["email"];
            Account member = accounts.FirstOrDefault(a => a.aaid == form["aaid"]);
            switch (path)
            {
                case "guest/login":
                    return Member(Join(null, null, "Y", "guest"));
                case "community/login":
                    if (string.IsNullOrEmpty(email))
                    {
                        return Failed("An email is needed.");
                    }
                    return Member(accounts.FirstOrDefault(a => a.email == email && a.loginType == form["login_type"])
                        ?? Join(email, null, "N", form["login_type"]));
                case "member/signup":
                    if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(form["pwd"]))
                    {
                        return Failed("An email and a password are needed.");
                    }
                    if (accounts.Any(a => a.email == email && a.loginType == "member"))
                    {
                        return Failed("This email is taken.");
                    }
                    return Member(Join(email, form["pwd"], "N", "member"));
                case "member/login":
                    Account account = accounts.FirstOrDefault(a => a.email == email && a.loginType == "member" && a.pwd == form["pwd"]);
                    return account == null ? Failed("Wrong email or password.") : Member(account);
            }
            if (member == null)
            {
                return Failed("No member is logged in.");
            }
            string key = form["appid"] + "/" + member.aaid;
            double best;
            JsonData answer = Success();
            switch (path)
            {
                case "member/update":
                    if (string.IsNullOrEmpty(form["displayName"]))
                    {
                        return Failed("A display name is needed.");
                    }
                    member.displayName = form["displayName"];
                    answer["displayName"] = member.displayName;
                    return answer;
                case "score/submit":
                    double score = double.Parse(form["score"], System.Globalization.CultureInfo.InvariantCulture);
                    bestScores[key] = bestScores.TryGetValue(key, out best) ? Math.Max(best, score) : score;
                    answer["score"] = bestScores[key];
                    return answer;
                case "score/member":
                    if (!bestScores.TryGetValue(key, out best))
                    {
                        return Failed("No score for this app yet.");
                    }
                    answer["score"] = best;
                    return answer;
                case "score/top":
                    answer["scores"] = new JsonData();
                    answer["scores"].SetJsonType(JsonType.Array);
                    var top = bestScores.Where(s => s.Key.StartsWith(form["appid"] + "/")).OrderByDescending(s => s.Value).Take(int.Parse(form["limit"]));
                    foreach (var entry in top)
                    {
                        var row = new JsonData();
                        row["displayName"] = accounts.First(a => entry.Key.EndsWith("/" + a.aaid)).displayName;
                        row["score"] = entry.Value;
                        answer["scores"].Add(row);
                    }
                    return answer;
                case "purchase/record":
                    purchases.Add(new[] { member.aaid, form["appid"], form["detail"] });
                    answer["purchases"] = purchases.Count(p => p[0] == member.aaid && p[1] == form["appid"]);
                    return answer;
            }
            return Failed("Unknown request " + path + ".");
        }
    }
}
