/*
 * Forwards each platform utility call to a Java object through Unity's Android bridge. The
 * parameterless constructor takes the current activity from UnityPlayer. The GameObject
 * constructor builds a "zendenia.CommonUtils" Java object from that GameObject's name and
 * "_Callback". Every method first checks that the Java object exists; if it doesn't, value methods
 * return a fixed fallback and void methods do nothing. The exceptions are authorize and
 * JumpThirdApp, which also call ZENDENIA.zendeniaShow.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common.Android
{
	public class CommonUtils : CommonUtilsImpl
	{
		/// <summary>
		/// Stays null if the constructor's bridge call threw, and every member tests it before
		/// calling into Java.
		/// </summary>
		AndroidJavaObject jo;

		public CommonUtils ()
		{
			try {
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");

			} catch (Exception e) {
				// The exception is printed and swallowed, so the object is still built with a null
				// jo and all later calls take their fallback paths.
				Console.WriteLine (e);
			}
		}

		public CommonUtils (GameObject go)
		{
			Debug.Log ("androidSDK ===>>> CommonUtils(GameObject go)");

			try {
				// The Java side gets the GameObject name and the string "_Callback" as constructor
				// arguments.
				jo = new AndroidJavaObject ("zendenia.CommonUtils", go.name, "_Callback");

			} catch (Exception e) {
				Console.WriteLine (e);
			}
		}

		public override void initUtils ()
		{
			Debug.Log ("androidSDK ===>>> initUtils()");

			if (jo != null)
				jo.Call ("initUtils");
		}

		public override void uninitUtils ()
		{
			Debug.Log ("androidSDK ===>>> uninitUtils()");
			if (jo != null)
				jo.Call ("uninitUtils");
		}


		public override string getNowTime ()
		{
			Debug.Log ("androidSDK ===>>> getNowTime()");
			if (jo != null) {
				return jo.Call<string> ("getNowTime");
			}
			// Fallback when no Java object exists: an empty string rather than null.
			return "";
		}


		public override int isWeixinAvailible ()
		{

			Debug.Log ("androidSDK ===>>> isWeixinAvailible()");
			if (jo != null) {
				return jo.Call<int> ("isWeixinAvailible");
			}
			// Fallback without a Java object is 1, not 0.
			return 1;
		}




		public override int getLeftPower ()
		{
			Debug.Log ("androidSDK ===>>> getLeftPower()");
			if (jo != null) {
				return jo.Call<int> ("getLeftPower");
			}
			// Fallback without a Java object is 0.
			return 0;
		}

		public override string getNetworkType ()
		{
			Debug.Log ("androidSDK ===>>> getNetworkType()");
			if (jo != null) {
				return jo.Call<string> ("getNetworkType");
			}
			// Fallback without a Java object is the fixed string "3G".
			return "3G";
		}


		public override void getAddress ()
		{
			Debug.Log ("androidSDK ===>>> getAddress()");

			if (jo != null) {
				// Uses CallStatic, so this invokes a static Java method named getGPSLocation;
				// nothing is returned here.
				jo.CallStatic ("getGPSLocation");
			}
		}

		public override void copyStr (string str)
		{
			Debug.Log ("androidSDK ===>>> copyStr()");

			if (jo != null) {
				jo.Call ("copyStr", str);
			}
		}

		public override void authorize (string app_id, string secret, Action<string> callback)
		{
			// The callback is stored under the WX_LOGIN key before any Java call, replacing
			// whatever that key held.
			PPPUNITY2CPP.Instance._dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_LOGIN] = callback;

			Debug.Log ("androidSDK ===>>> authorize:" + app_id);

			if (jo != null) {
				jo.CallStatic ("authorize", app_id, secret);
			} else {
				// With no Java object, zendeniaShow(true, null) runs instead of the authorize
				// call.
				ZENDENIA.zendeniaShow(true,null);
			}
		}

		public override void share (string url, string title, string desc, string imageName, int type, string app_id, string secret)
		{

			Debug.Log ("androidSDK ===>>> share(string url, string title, string desc,string imageName, int type, string app_id, string secret)");
			if (jo != null) {
				jo.CallStatic ("share", url, title, desc, imageName, type, app_id, secret);
			}
		}

		public override void shareIMG (string imageName, int width, int height, int type, string app_id, string secret)
		{

			Debug.Log ("androidSDK ===>>> shareIMG(string imageName, int width, int height, int type,string app_id, string secret)");
			if (jo != null) {
				jo.CallStatic ("shareIMG", imageName, width, height, type, app_id, secret);
			}
		}

		public override void shareScreen (string imagePath, int type, string app_id, string secret)
		{

			Debug.Log ("androidSDK ===>>> shareScreen(string imagePath, int type, string app_id, string secret)");
			if (jo != null) {
				jo.CallStatic ("shareScreen", imagePath, type, app_id, secret);
			}
		}

		public override void vibrate (long milliseconds)
		{

			Debug.Log ("androidSDK ===>>> vibrate(long milliseconds)");
			if (jo != null)
				jo.Call ("vibrate",milliseconds);
		}

		public override void openSystemSetting ()
		{
			Debug.Log ("androidSDK ===>>> openSystemSetting()");

			if (jo != null)
				jo.Call ("openSystemSetting");
		}

		public override void openLocationSetting ()
		{
			Debug.Log ("androidSDK ===>>> openLocationSetting()");

			if (jo != null)
				jo.Call ("openLocationSetting");
		}

		public override void playEffect (string path, string gain)
		{
			Debug.Log ("androidSDK ===>>> playEffect()");

			if (jo != null)
				jo.Call("playEffect",path,gain);
		}

		//打开 第三方应用程序
		public override bool JumpThirdApp (string packname)
		{
			Debug.Log ("androidSDK ===>>> JumpThirdApp()");
			if (jo != null) {
				// The Java method reports success with a null or empty string; any other text is
				// treated as a message.
				string reslut = jo.Call<string> ("JumpThirdApp", packname);
				// 在中间弹出一个提示窗口，提示未安装应用
				if (string.IsNullOrEmpty (reslut) == true) {
					return true;
				} else {
					// The non-empty result is passed to zendeniaShow(false, ...), and the method
					// returns false.
					ZENDENIA.zendeniaShow(false,reslut);
					return false;
				}
			}

			// Without a Java object, the method returns false and shows nothing.
			return false;
		}

		public override string unityToCpp (string str)
		{
			if (jo != null) {
				// Unlike the other members, this one writes no log before calling Java.
				return jo.Call<string> ("unityToCpp", str);
			}
			return "";
		}


		public void wxp (string appid, string partnerid,
			string noncestr, string prepayid,
			string timestamp, string sign,string app_id, string secret)
		{
			Debug.Log ("androidSDK ===>>> pay");
			if (jo != null)
			{
				// Calls the Java method "pay" with all eight strings in parameter order.
				jo.Call("pay", appid, partnerid, noncestr, prepayid, timestamp, sign, app_id, secret);
			}

				
		}

	}
}
