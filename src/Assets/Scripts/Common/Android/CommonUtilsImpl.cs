/*
 * Abstract set of device and social operations that CommonUtils implements for Android. Queries
 * return a time string, flags, battery level, network type or a string result, while the sharing,
 * settings and effect calls return nothing.
 */
using System;

namespace Assets.Scripts.Common.Android
{
	public abstract class CommonUtilsImpl
	{
		public abstract void initUtils();
		public abstract void uninitUtils();

		public abstract string getNowTime();


		public abstract int isWeixinAvailible();


		public abstract int getLeftPower();
		public abstract string getNetworkType();
		public abstract void getAddress();
		public abstract void copyStr (string str);

		/// <summary>
		/// The callback is supplied with the request, so an implementation keeps it until the login
		/// result arrives.
		/// </summary>
		public abstract void authorize (string app_id, string secret, Action<string> callback);
		public abstract void share(string url, string title, string desc,string imageName, int type, string app_id, string secret);
		public abstract void shareIMG(string imageName, int width, int height, int type,string app_id, string secret);
		public abstract void shareScreen(string imagePath, int type, string app_id, string secret);
		//震动  long milliseconds震动毫秒
		public abstract void vibrate (long milliseconds);
		public abstract void openSystemSetting();
		public abstract void openLocationSetting();
		//播放音效 path指本地路径
		public abstract void playEffect(string path,string gain);

		/// <summary>
		/// Returns whether the jump succeeded; CommonUtils returns false when the Java side reports
		/// a message.
		/// </summary>
		public abstract bool JumpThirdApp (string packname);

		public abstract string unityToCpp(string str);

	}
}
