/*
 * Each subclass fills its own form fields and calls send, which posts them synchronously with
 * RestSharp, adds the stored member's aaid and the parent's ip, country and location, and copies
 * the top-level keys of the JSON answer into result. Any transport or parse error becomes Status
 * "Failed" with the exception message instead of propagating. The login and sign-up requests then
 * call keepMember, which replaces ServiceInit.member on success; MemberUpdate changes the stored
 * display name only when the update succeeds.
 */
using System;
using System.Collections.Generic;
using LitJson;
using RestSharp;

namespace SelviNia{
	/// <summary>
	/// One call to the service: posts its fields with RestSharp to Config.serverUrl and reads the
	/// JSON answer into result. The call returns when the answer is in, with requestCompleted set.
	/// </summary>
	public abstract class Request
	{
		public DrabeRa parent;
		public bool requestCompleted;
		public AAResult result = new AAResult();

		protected void send(string resource, Dictionary<string, string> fields){
			// The URL is read at call time, so a later change to Config.serverUrl affects only
			// later calls.
			RestClient client = new RestClient(Config.serverUrl);
			RestRequest request = new RestRequest(resource, Method.POST);
			// aaid is sent only while a member is stored.
			if(ServiceInit.member != null){
				request.AddParameter("aaid", ServiceInit.member.aaid);
			}
			if(parent != null){
				// Null values are sent as empty strings.
				request.AddParameter("ip", parent.extIP ?? string.Empty);
				request.AddParameter("country", parent.country ?? string.Empty);
				request.AddParameter("location", parent.location ?? string.Empty);
			}
			foreach(KeyValuePair<string, string> field in fields){
				request.AddParameter(field.Key, field.Value);
			}
			try{
				IRestResponse response = client.Execute(request);
				if(response.ErrorException != null){
					// Transport failures are rethrown so the catch turns them into a Failed
					// result.
					throw response.ErrorException;
				}
				JsonData answer = JsonMapper.ToObject(response.Content);
				foreach(string key in answer.Keys){
					JsonData field = answer[key];
					// Arrays and objects keep their JSON text, scalars their string form, and JSON
					// null becomes null; {"Status":"Success","top":[1,2]} gives value["top"] =
					// "[1,2]".
					result.value[key] = field == null ? null : field.IsArray || field.IsObject ? field.ToJson() : field.ToString();
				}
			}
			catch(Exception e){
				result.value["Status"] = "Failed";
				result.value["Message"] = e.Message;
			}
			// Set after success and failure alike.
			requestCompleted = true;
		}

		/// <summary>
		/// After a login or sign-up: the member of a successful answer becomes the one logged in.
		/// </summary>
		protected void keepMember(){
			// A Success answer must carry aaid, isGuest, email and displayName, or the indexer
			// throws KeyNotFoundException.
			if(result.value.ContainsKey("Status") && result.value["Status"] == "Success"){
				Member member = new Member();
				member.aaid = result.value["aaid"];
				member.isGuest = result.value["isGuest"];
				member.email = result.value["email"];
				member.displayName = result.value["displayName"];
				ServiceInit.member = member;
			}
		}
	}

	public class GuestLogin : Request
	{
		public string appId;

		public void login(){
			send("guest/login", new Dictionary<string, string>{ {"appid", appId} });
			keepMember();
		}
	}

	public class CommunityLogin : Request
	{
		public string appid;
		public int login_type;

		public void login(string email){
			send("community/login", new Dictionary<string, string>{ {"appid", appid}, {"login_type", login_type.ToString()}, {"email", email} });
			keepMember();
		}
	}

	public class MemberSignUp : Request
	{
		public string appid;

		public void signup(string email, string pwd){
			send("member/signup", new Dictionary<string, string>{ {"appid", appid}, {"email", email}, {"pwd", pwd} });
			keepMember();
		}
	}

	public class MemberLogin : Request
	{
		public string appid;

		public void login(string email, string pwd){
			send("member/login", new Dictionary<string, string>{ {"appid", appid}, {"email", email}, {"pwd", pwd} });
			keepMember();
		}
	}

	public class MemberUpdate : Request
	{
		public void changeDisplayName(string displayName){
			send("member/update", new Dictionary<string, string>{ {"displayName", displayName} });
			// The local name changes only on Success, and a member must already be stored by then.
			if(result.value["Status"] == "Success"){
				ServiceInit.member.displayName = displayName;
			}
		}
	}

	public class SubmitScore : Request
	{
		public void submit(double score, string appid){
			// Invariant culture, so 12.5 is posted as "12.5" under every locale.
			send("score/submit", new Dictionary<string, string>{ {"appid", appid}, {"score", score.ToString(System.Globalization.CultureInfo.InvariantCulture)} });
		}
	}

	public class RetrieveMemberScore : Request
	{
		public void retrieve(string appid){
			send("score/member", new Dictionary<string, string>{ {"appid", appid} });
		}
	}

	public class RetrieveTopScore : Request
	{
		public void retrieve(string appid, int limit){
			send("score/top", new Dictionary<string, string>{ {"appid", appid}, {"limit", limit.ToString()} });
		}
	}

	public class RecordInAppPurchase : Request
	{
		public void record(string detail, string appid){
			send("purchase/record", new Dictionary<string, string>{ {"appid", appid}, {"detail", detail} });
		}
	}
}
