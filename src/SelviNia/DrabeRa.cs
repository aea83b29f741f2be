/*
 * A Unity component that turns account, score and purchase operations into callback-style calls.
 * Most public methods start a coroutine that builds a request object, usually gives it this
 * component as parent, starts it, then checks its requestCompleted flag once per frame before
 * passing its result to the caller's delegate. Login state lives in the static ServiceInit.member:
 * logout clears it, and isLoggedIn and isGuestLogin read it. On Start it sets the environment
 * mode, then looks up the device's external IP and, from that, its country and location.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serialization.Json;
using LitJson;

namespace SelviNia{
	public class DrabeRa : MonoBehaviour
	{	
		/// <summary>
		/// Values for loginMode in loginFromCommunity, which copies it unchanged into
		/// CommunityLogin.login_type.
		/// </summary>
		public static int LOGIN_TYPE_FACEBOOK = 0;
		public static int LOGIN_TYPE_GAMECENTER_IOS = 1;
		public static int LOGIN_TYPE_GAMECENTER_GOOGLE = 2;

		/// <summary>
		/// Read only in Start and passed to Config.setEnvMode, so changing it later has no effect
		/// through this class.
		/// </summary>
		public bool inDevMode;

		private WWW myExtIPWWW;
		private WWW myCountryWWW;
		/// <summary>
		/// Filled by checkIP: extIP becomes empty if the IP text cannot be parsed, and country
		/// becomes empty if the location lookup fails.
		/// </summary>
		public string extIP;
		public string country;
		public string location;

		public void loginAsGuest(string appUUid, DrabeRaDelegate callbackFunction){
			StartCoroutine(startLoginGuest(appUUid, callbackFunction, this));
		}

		public IEnumerator startLoginGuest(string appUUid, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			// Yielding first means the request is built and started on the next frame, not inside
			// the caller's call.
			yield return null;
			GuestLogin guestLogin = new GuestLogin();
			guestLogin.appId = appUUid;
			guestLogin.parent = parentObj;
			guestLogin.login();

			// The loop checks once per frame with no timeout, so if requestCompleted never turns
			// true the callback is never invoked.
			while(!guestLogin.requestCompleted){
				yield return null;
			}
			callbackFunction(guestLogin.result);
		}

		public void loginFromCommunity(string appUUid, string email, int loginMode, DrabeRaDelegate callbackFunction){
			StartCoroutine(startLoginCommunity(appUUid, email, loginMode, callbackFunction, this));
		}

		public IEnumerator startLoginCommunity(string appUUid, string email, int login_Mode, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			CommunityLogin commLogin = new CommunityLogin();
			commLogin.parent = parentObj;
			commLogin.appid = appUUid;
			commLogin.login_type = login_Mode;
			commLogin.login(email);
			while(!commLogin.requestCompleted){
				yield return null;
			}
			callbackFunction(commLogin.result);
		}

		public void signUpMember(string appUUid, string email, string pwd, DrabeRaDelegate callbackFunction){
			StartCoroutine(startSignupMember(appUUid, email, pwd, callbackFunction, this));
		}

		public IEnumerator startSignupMember(string appUUid, string email, string pwd, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			MemberSignUp memberSignup = new MemberSignUp();
			memberSignup.parent = parentObj;
			memberSignup.appid = appUUid;
			memberSignup.signup(email, pwd);
			while(!memberSignup.requestCompleted){
				yield return null;
			}
			callbackFunction(memberSignup.result);
		}

		public void loginMember(string appUUid, string email, string pwd, DrabeRaDelegate callbackFunction){
			StartCoroutine(startLoginMember(appUUid, email, pwd, callbackFunction, this));
		}

		public IEnumerator startLoginMember(string appUUid, string email, string pwd, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			MemberLogin memberLogin = new MemberLogin();
			memberLogin.parent = parentObj;
			memberLogin.appid = appUUid;
			memberLogin.login(email, pwd);
			while(!memberLogin.requestCompleted){
				yield return null;
			}
			callbackFunction(memberLogin.result);
		}

		public void changeDisplayName(string displayName, DrabeRaDelegate callbackFunction){
			StartCoroutine(startChangeDisplayName(displayName, callbackFunction));
		}

		public IEnumerator startChangeDisplayName(string displayName, DrabeRaDelegate callbackFunction){
			yield return null;
			MemberUpdate memberUpdate = new MemberUpdate();
			// Unlike the other requests, this one is given no parent.
			memberUpdate.changeDisplayName(displayName);
			while(!memberUpdate.requestCompleted){
				yield return null;
			}
			callbackFunction(memberUpdate.result);
		}

		/// <summary>
		/// Runs synchronously with no network call: the member is cleared and the callback fires
		/// with Status "Success" before this method returns.
		/// </summary>
		public void logout(DrabeRaDelegate callbackFunction){
			ServiceInit.member = null;
			AAResult result = new AAResult();
			result.value.Add("Status", "Success");
			callbackFunction(result);
		}

		public bool isLoggedIn(){
			// Logged in means a member object exists and its aaid is a non-empty string.
			if(ServiceInit.member != null && ServiceInit.member.aaid != null && ServiceInit.member.aaid.Length > 0){
				return true;
			}
			return false;
		}

		public bool isGuestLogin(){
			// Guest status also needs isGuest to equal exactly "Y", compared case-sensitively, so
			// "y" counts as not a guest.
			if(ServiceInit.member != null && ServiceInit.member.aaid != null && ServiceInit.member.aaid.Length > 0 
					&& ServiceInit.member.isGuest != null && ServiceInit.member.isGuest.Equals("Y")){
				return true;
			}
			return false;
		}

		public void submitMemberAppScore(string appid, double score, DrabeRaDelegate callbackFunction){
			StartCoroutine(startSubmitMemberAppScore(appid, score, callbackFunction, this));
		}

		public IEnumerator startSubmitMemberAppScore(string appid, double score, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			SubmitScore submitScore = new SubmitScore();
			submitScore.parent = parentObj;
			submitScore.submit(score, appid);
			while(!submitScore.requestCompleted){
				yield return null;
			}
			callbackFunction(submitScore.result);
		}

		public void retrieveMemberAppScore(string appid, DrabeRaDelegate callbackFunction){
			StartCoroutine(startRetrieveMemberAppScore(appid, callbackFunction, this));
		}

		public IEnumerator startRetrieveMemberAppScore(string appid, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			RetrieveMemberScore retrieveScore = new RetrieveMemberScore();
			retrieveScore.parent = parentObj;
			retrieveScore.retrieve(appid);
			while(!retrieveScore.requestCompleted){
				yield return null;
			}
			callbackFunction(retrieveScore.result);
		}

		/// <summary>
		/// limit is passed unchanged to RetrieveTopScore.retrieve along with the app id.
		/// </summary>
		public void retrieveGlobalMemberAppScore(string appid, int limit, DrabeRaDelegate callbackFunction){
			StartCoroutine(startRetrieveGlobalMemberAppScore(appid, limit, callbackFunction, this));
		}

		public IEnumerator startRetrieveGlobalMemberAppScore(string appid, int limit, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			RetrieveTopScore retrieveTopScore = new RetrieveTopScore();
			retrieveTopScore.parent = parentObj;
			retrieveTopScore.retrieve(appid, limit);
			while(!retrieveTopScore.requestCompleted){
				yield return null;
			}
			callbackFunction(retrieveTopScore.result);
		}

		public void recordInAppPurchase(string appid, string detail, DrabeRaDelegate callbackFunction){
			StartCoroutine(startRecordInAppPurchase(appid, detail, callbackFunction, this));
		}

		public IEnumerator startRecordInAppPurchase(string appid, string detail, DrabeRaDelegate callbackFunction, DrabeRa parentObj){
			yield return null;
			RecordInAppPurchase recordInAppPurchase = new RecordInAppPurchase();
			recordInAppPurchase.parent = parentObj;
			recordInAppPurchase.record(detail, appid);
			while(!recordInAppPurchase.requestCompleted){
				yield return null;
			}
			callbackFunction(recordInAppPurchase.result);
		}

		// Use this for initialization
		void Start () {
			// Sets the environment mode before the IP lookup starts.
			Config.setEnvMode(inDevMode);
			StartCoroutine(checkIP());
		}

		public IEnumerator checkIP(){
			Debug.Log("Check IP>>>>>>>>>>");
			myExtIPWWW = new WWW("http://checkip.dyndns.org");
			// Suspends the coroutine until the download finishes.
			yield return myExtIPWWW;
			try{ 				
				string myExtIP = myExtIPWWW.text;
				myExtIP = myExtIP.Substring(myExtIP.IndexOf(":")+1);
				myExtIP = myExtIP.Substring(0,myExtIP.IndexOf("<"));
				myExtIP = myExtIP.Trim();
				extIP = myExtIP;
			}
			catch(Exception e){
				Debug.Log(e.StackTrace);
				extIP = string.Empty;
			}

			// The second request runs only when an IP was parsed. Otherwise country and location
			// keep whatever values they had.
			if(extIP.Length > 0){
				myCountryWWW = new WWW("http://ipinfo.io/" + extIP + "/json");
				yield return myCountryWWW;

				try{
					string wwwResult = myCountryWWW.text;
					// The text is wrapped in a RestResponse so that RestSharp's JsonDeserializer
					// can map its JSON into a Location object, whose country and loc fields are
					// copied out.
					RestResponse resp = new RestResponse();
					resp.Content = wwwResult;
					JsonDeserializer deserializer = new JsonDeserializer();
					Location loc = deserializer.Deserialize<Location>(resp);
					country = loc.country;
					location = loc.loc;
				}
				catch(Exception w){
					Debug.Log(w.StackTrace);
					country = string.Empty;
				}

			}
		}
	}
}
