/*
 * Example component that drives social network calls from UI buttons, against one network at a
 * time. Most actions register a callback with the SDK and then start the request, and the callback
 * reports the result in a popup or the log, including the tag bytes it receives shown as text. The
 * chosen network is kept in a static field shared by every instance, and NextNetwork cycles it
 * through the enum. Login, logout and network changes switch the buttons between a logged-out
 * layout, where only login is shown, and a logged-in layout.
 */
using UnityEngine;
using System.Collections.Generic;
using HeroCraftSDK.Extern.DataTypes;
using HeroCraftSDK.Tools;
using SNUser = HeroCraftSDK.API.SocialNetwork.SNUser;
using Score = HeroCraftSDK.API.SocialNetwork.Score;

namespace RENSAFEN.Example
{
	public class SocialNetworks : MonoBehaviour
	{
		/// <summary>
		/// The same field name is used when SubmitData writes and when GetData and GetFriendData
		/// read, so the reads ask for the field the submit stores.
		/// </summary>
		private const string GET_DATA_TEST_FIELD = "test";
		/// <summary>
		/// Static, so every instance targets the same network. It starts at the enum's default zero
		/// value, and only NextNetwork changes it.
		/// </summary>
		private static HeroCraftSDK.Extern.DataTypes.SocialNetworks testNetwork;
		/// <summary>
		/// Both ShowButtons and HideButtons call SetActive on each of these objects without null
		/// checks, so all of them must be assigned.
		/// </summary>
		public GameObject loginBut;
		public GameObject logoutBut;
		public GameObject publishBut;
		public GameObject getFriendListBut;
		public GameObject getUserDataBut;
		public GameObject getScoresBut;
		public GameObject invite;

		public GameObject submitData;
		public GameObject getData;
		public GameObject getFriendData;
		public GameObject submitScores;

		public GameObject synchAchievements;
		public GameObject showAchievements;

		/// <summary>
		/// Created on first use and kept in static fields, so repeated calls hand the SDK the same
		/// delegate instance instead of a new one each time.
		/// </summary>
		private static HeroCraftSDK.API.SocialNetwork.FriendListDelegate friendListDelegate;
		private static HeroCraftSDK.API.SocialNetwork.TagAndStateDelegate submitDataDelegate;
		private static HeroCraftSDK.API.SocialNetwork.SocialDataDelegate getDataDelegate;
		private static HeroCraftSDK.API.SocialNetwork.SocialDataDelegate getFriendDataDelegate;

		public void IsLogined()
		{	
			bool returnValue = HeroCraftSDK.API.SocialNetwork.Logined (testNetwork);
			HCSDKGUI.ShowPopUp("nativeIsLogined return "+returnValue);
		}

		public void GetNetworkName()
		{
			string network = HeroCraftSDK.API.SocialNetwork.Name(testNetwork);
			HCSDKGUI.ShowPopUp("Current network is "+network);
			Debug.Log("Current network is "+network);
		}

		public void NetworkSupported()
		{
			bool returnValue = HeroCraftSDK.API.SocialNetwork.NetworkSupported(testNetwork);
			HCSDKGUI.ShowPopUp("NetworkSupported return "+returnValue);
		}

		public void LoginCB(ErrorCodes error,byte[] tag)
		{
			// The cast shows the numeric error code rather than the enum member's name.
			HCSDKGUI.ShowPopUp("LoginCB result = "+ (int)error + " Login Tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
			
			// Only a successful login swaps in the logged-in button set; a failed one leaves the
			// buttons as they were.
			if(error == ErrorCodes.Success)
				ShowButtons();
		}

		public void Login()
		{
			// Returns before registering the callback when the current network is unsupported, so
			// no login request is sent for it.
			if(!HeroCraftSDK.API.SocialNetwork.NetworkSupported(testNetwork))
			{
				HCSDKGUI.ShowPopUp("Login failed, network unavailable");
				return;
			}
			
			//subscribe for callback
			HeroCraftSDK.API.SocialNetwork.SetLoginCB(LoginCB);
			// The tag bytes go with the request, and LoginCB prints the tag it receives as a
			// string.
			HeroCraftSDK.API.SocialNetwork.Login(testNetwork, HeroCraftSDK.Tools.Convert.StringToByteArray("Additional tag"));
		}

		public void LogoutCB(ErrorCodes error, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("LogoutCB result = "+ error + "tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
			
			// A successful logout restores the logged-out layout, with only the login button
			// active.
			if(error == ErrorCodes.Success)
				HideButtons();
		}

		public void Logout()
		{
			// Same support check as Login, made before any callback is registered or request sent.
			if(!HeroCraftSDK.API.SocialNetwork.NetworkSupported(testNetwork))
			{
				HCSDKGUI.ShowPopUp("Login failed, network unavailable");
				return;
			}
			
			//subscribe for callback
			HeroCraftSDK.API.SocialNetwork.SetLogoutCB(LogoutCB);
			HeroCraftSDK.API.SocialNetwork.Logout(testNetwork, HeroCraftSDK.Tools.Convert.StringToByteArray("Additional tag"));
		}

		public void PublishCB(ErrorCodes error, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("PublishCB, result = "+error+ " tag = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
		}

		public void Publish()
		{
			HeroCraftSDK.API.SocialNetwork.SetPublishCB(PublishCB);
			HeroCraftSDK.API.SocialNetwork.Publish(testNetwork, "http://www.game-studio.example", "Name", "caption", "description",
			                  "https://images.example/picture.jpg", 
			                  HeroCraftSDK.Tools.Convert.StringToByteArray("Необязательный tag"));
		}

		/// <summary>
		/// Static so it can be stored in the static friendListDelegate field. Friends may be null,
		/// in which case only the result and the tag are shown.
		/// </summary>
		public static void FriendListCB(ErrorCodes error,SNUser[] Friends, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("FriendListCB. Result ="+error + " Tag = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
			if(Friends != null)
			{
				foreach(SNUser user in Friends)
				{
					Debug.Log("user.name = " + user.name + " user.id = " + user.id);
				}
			}
		}

		public void GetFriendList()
		{
			// The cached delegate is reused on every call after the first.
			if(friendListDelegate == null)
				friendListDelegate = FriendListCB;
			HeroCraftSDK.API.SocialNetwork.SetFriendListCB(friendListDelegate);
			HeroCraftSDK.API.SocialNetwork.GetFriendList(testNetwork, FriendListFilter.None, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"),-1);
		}
		
		public void GetUserInfo()
		{
			// Unlike most calls here, this returns the user directly instead of through a
			// callback. A null result is shown as "User is null" in place of the field list.
			SNUser user = HeroCraftSDK.API.SocialNetwork.GetUserInfo(testNetwork, -1);
			string ourData = string.Empty;
			if(user != null)
			{
				ourData += " user.id = " + user.id + "\n";
				ourData += " user.login = " + user.login + "\n";
				ourData += " user.name = " + user.name + "\n";
				ourData += " user.usefulName = " + user.usefulName + "\n";
				ourData += " user.avatarUrl = " + user.avatarUrl + "\n";
				ourData += " user.birthday = " + user.birthday + "\n";
				ourData += " user.email = " + user.email + "\n";
				ourData += " user.gender = " + user.gender + "\n";
				ourData += " user.phoneNumber = " + user.phoneNumber + "\n";
				ourData += " user.scores = " + user.scores + "\n";
				ourData += " user.subNetworkTypeId = " + user.subNetworkTypeId + "\n";
				ourData += " user.yourCraftId = " + user.yourCraftId + "\n";
			
			}else{
				ourData = "User is null";
			}
			HCSDKGUI.ShowPopUp("GetUserInfo: " + "\n" + ourData);
			Debug.Log(ourData);
		}

		public void SubmitScoresCB(ErrorCodes error, int global, int month, int week, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("SubmitScoresCB: result = " + error + " global = " + global + " month = " + month
			                   + " week = " + week + " tag = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
		}

		public void SubmitScores()
		{
			// The callback shows the global, month and week values it receives in a single popup.
			HeroCraftSDK.API.SocialNetwork.SetSubmitScoresCB(SubmitScoresCB);
			HeroCraftSDK.API.SocialNetwork.SubmitScores(0, 1, testNetwork, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		public void GetScoresCB(ErrorCodes error, Score[] scores, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("GetScoresCB. error = " + error + " tag = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
			foreach(Score score in scores)
			{
				Debug.Log("score.Name = " + score.Name + " score.Position = " + score.Position);
				if(score.User)
					Debug.Log("score.user == true!!!");
			}
		}

		public void GetScores()
		{
			HeroCraftSDK.API.SocialNetwork.SetGetScoresCB(GetScoresCB);
			HeroCraftSDK.API.SocialNetwork.GetScores(0, testNetwork, 0, 5, 5, 5, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		/// <summary>
		/// Static, for the same reason as FriendListCB: it is cached in a static delegate field.
		/// </summary>
		public static void SubmitDataCB(ErrorCodes error, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("SubmitDataCB: Result = " + error + " tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
		}

		public void SubmitData()
		{
			if(submitDataDelegate == null)
				submitDataDelegate = SubmitDataCB;
			HeroCraftSDK.API.SocialNetwork.SetSubmitDataCB(submitDataDelegate);
			// Writes the test bytes under GET_DATA_TEST_FIELD on the current network, with the
			// reply reported through SubmitDataCB.
			HeroCraftSDK.API.SocialNetwork.SubmitData(testNetwork, GET_DATA_TEST_FIELD,
			                 HeroCraftSDK.Tools.Convert.StringToByteArray("данные test"), HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		/// <summary>
		/// Shared handler for reading your own data and a friend's data. A null dictionary is
		/// logged and ends the method; otherwise each key and its bytes, read as a string, go into
		/// one popup and are also logged one pair per line.
		/// </summary>
		public static void GetDataCB(ErrorCodes error, Dictionary<string,byte[]> dataPair, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("GetDataCB, result = " + error + " , Tag = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
			if(dataPair == null)
			{
				Debug.Log("GetDataCB dataPair is null");
				return;
			}
			string pairs = string.Empty;
			foreach(KeyValuePair<string,byte[]> pair in dataPair)
			{
				pairs += "Key = " + pair.Key + " Value = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(pair.Value) + "\n";
				Debug.Log("Key = " + pair.Key + " Value = " + HeroCraftSDK.Tools.Convert.ByteArrayToString(pair.Value));
			}
			HCSDKGUI.ShowPopUp(pairs);
		}

		public void GetData()
		{
			if(getDataDelegate == null)
				getDataDelegate = GetDataCB;
			// GetData and GetFriendData both register through SetGetDataCB, and both of their
			// delegates wrap GetDataCB, so either reply is handled the same way.
			HeroCraftSDK.API.SocialNetwork.SetGetDataCB(getDataDelegate);
			string[] s = new string[1];
			s[0] = GET_DATA_TEST_FIELD;
			// The user is fetched the same way as in GetUserInfo, and the request asks for exactly
			// one field name.
			SNUser user = HeroCraftSDK.API.SocialNetwork.GetUserInfo(testNetwork, -1);
			HeroCraftSDK.API.SocialNetwork.GetData(testNetwork, user, s, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		public void GetFriendData()
		{
			if(getFriendDataDelegate == null)
				getFriendDataDelegate = GetDataCB;
			
			HeroCraftSDK.API.SocialNetwork.SetGetDataCB(getFriendDataDelegate);
		
			
			string[] s = new string[1];
			s[0] = GET_DATA_TEST_FIELD;
			
			// Builds a user with only an id set instead of fetching one, so the data request
			// targets that fixed id.
			SNUser user = new SNUser();
			user.id = "100000000000001";
			HeroCraftSDK.API.SocialNetwork.GetData(testNetwork, user, s, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		private void ShowAchievementsCB(ErrorCodes error, byte[] tag)
		{
			HCSDKGUI.ShowPopUp("ShowAchievementsCB result = " + (int)error + " tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
		}

		public void ShowAchievements()
		{
			// The result arrives through ShowAchievementsCB, which shows the error as its numeric
			// code.
			HeroCraftSDK.API.SocialNetwork.SetShowAchievementsCB(ShowAchievementsCB);
			HeroCraftSDK.API.SocialNetwork.ShowAchievements(testNetwork, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}
		
		public void InviteCB(ErrorCodes error, byte[] tag)
		{
			Debug.Log("InviteCB: result = " + error + " tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
			HCSDKGUI.ShowPopUp("InviteCB: result = " + error + " tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag));
		}
		
		public void Invite()
		{
			HeroCraftSDK.API.SocialNetwork.SetInviteCB(InviteCB);
			HeroCraftSDK.API.SocialNetwork.Invite(testNetwork,"message", null, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		public void NextNetwork()
		{
			// Steps the current network to the next underlying integer value of the enum.
			testNetwork = (HeroCraftSDK.Extern.DataTypes.SocialNetworks)(int)(testNetwork + 1);

			// Sorting the defined values puts the largest one last, and that value is the upper
			// bound for wrapping.
			System.Array values = System.Enum.GetValues(typeof(HeroCraftSDK.Extern.DataTypes.SocialNetworks));
			System.Array.Sort( values );
			HeroCraftSDK.Extern.DataTypes.SocialNetworks MaxVal = (HeroCraftSDK.Extern.DataTypes.SocialNetworks)values.GetValue(values.Length - 1);

			// Wraps around: if the largest member had value 3, stepping from 3 gives 4, which is
			// greater, so testNetwork becomes Facebook.
			if(testNetwork > MaxVal)
				testNetwork = HeroCraftSDK.Extern.DataTypes.SocialNetworks.Facebook;

			Debug.Log("tn = " + testNetwork);

			// The buttons follow the login state of the newly chosen network, so switching to a
			// network that is already logged in shows the logged-in set.
			if(HeroCraftSDK.API.SocialNetwork.Logined(testNetwork))
				ShowButtons();
			else
				HideButtons();
			GetNetworkName();
		}
		
		public void SynchAchievementsCB(ErrorCodes error, Dictionary<int,int> data, byte[] tag)
		{
			
			string text = "SynchAchievementsCB result = " + (int)error + " tag = "+ HeroCraftSDK.Tools.Convert.ByteArrayToString(tag) + "\n";
			foreach(KeyValuePair<int, int> pair in data)
			{
				text += " key = " + pair.Key + " value = " + pair.Value + " \n";
			}
			HCSDKGUI.ShowPopUp(text);
		}
		
		public void SynchAchievements()
		{
			HeroCraftSDK.API.SocialNetwork.SetSyncAchievementsCB(SynchAchievementsCB);
			// Sends a single achievement entry with key 0 and value 0. The callback lists every
			// key and value pair it receives.
			Dictionary<int, int> data = new Dictionary<int, int>();
			data.Add(0,0);
			HeroCraftSDK.API.SocialNetwork.SyncAchievements(testNetwork, data, HeroCraftSDK.Tools.Convert.StringToByteArray("необязательный tag"));
		}

		public void MoreGamesCB(ErrorCodes error)
		{
			HCSDKGUI.ShowPopUp("MoreGamesCB, result = "+error);
		}

		public void MoreGames()
		{
			// The more-games page is opened only when the SDK reports its URL as available;
			// otherwise a popup says so and no callback is registered.
			if(!HeroCraftSDK.API.SocialNetwork.MoreGamesURLAvailable())
			{
				HCSDKGUI.ShowPopUp("More games is not avalible");
				return;
			}
			HeroCraftSDK.API.SocialNetwork.SetMoreGamesCB(MoreGamesCB);
			HeroCraftSDK.API.SocialNetwork.OpenMoreGamesURL();
		}

		public void ExternalURL()
		{
			HeroCraftSDK.API.SocialNetwork.OpenExternalNetworkUrl(testNetwork);
		}

		/// <summary>
		/// Logged-out layout: the login button is the only one left active.
		/// </summary>
		void HideButtons()
		{
			loginBut.SetActive(true);
			logoutBut.SetActive(false);
			publishBut.SetActive(false);
			getFriendListBut.SetActive(false);
			getUserDataBut.SetActive(false);
			getScoresBut.SetActive(false);
			invite.SetActive(false);
			submitData.SetActive(false);
			getData.SetActive(false);
			getFriendData.SetActive(false);
			submitScores.SetActive(false);
			synchAchievements.SetActive(false);
			showAchievements.SetActive(false);
		}
		/// <summary>
		/// Logged-in layout: login is hidden and every other action button is shown.
		/// </summary>
		void ShowButtons()
		{
			loginBut.SetActive(false);
			logoutBut.SetActive(true);
			publishBut.SetActive(true);
			getFriendListBut.SetActive(true);
			getUserDataBut.SetActive(true);
			getScoresBut.SetActive(true);
			invite.SetActive(true);
			submitData.SetActive(true);
			getData.SetActive(true);
			getFriendData.SetActive(true);
			submitScores.SetActive(true);
			synchAchievements.SetActive(true);
			showAchievements.SetActive(true);
		}
	}
}
