using System;
using UnityEngine;
using PelviRio;
using System.Runtime.InteropServices;


namespace Garvibex
{
	public class YISDKofflineHelper 
	{
		[DllImport("sfunityoffline")]
		static extern void onInit (IntPtr context);

		[DllImport("sfunityoffline")]
		static extern void onInit_listener (IntPtr context, string gameObject, string listener);

		[DllImport("sfunityoffline")]
		static extern void onExit (IntPtr context);

		[DllImport("sfunityoffline")]
		static extern void onExitWithUI (IntPtr context, string gameObject, string runtimeScriptMethod);

		[DllImport("sfunityoffline")]
		static extern void pay (IntPtr context, string id, string gameObject, string runtimeScriptMethod);

		[DllImport("sfunityoffline")]
		static extern int isPaid (IntPtr context, string id);

		[DllImport("sfunityoffline")]
		static extern void viewMoreGames (IntPtr context);

		[DllImport("sfunityoffline")]
		static extern int isMusicEnabled (IntPtr context);

		[DllImport("sfunityoffline")]
		static extern void onPause (IntPtr context);

		[DllImport("sfunityoffline")]
		static extern void onResume (IntPtr context);

		[DllImport("sfunityoffline")]
		static extern void setPaid (IntPtr context, string id);

		[DllImport("sfunityoffline")]
		static extern void extend (IntPtr context, string data, string gameObject, string listener);

		[DllImport("sfunityoffline")]
		static extern void onDestroy (IntPtr context);	
			
		public static void InitYIOFFSDK()
		{
			Singleton<PlatFormManager>.Instance.SocialSDKInitCallBack(true);
		}

		public static void YIOFFSDKExit()
		{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
					onExitWithUI (obj_Activity.GetRawObject (), "GameManager", "ExitResult");
				}
			}

		}
		public static void YIOFFSDKPause()
		{
		}
		public static void YIOFFSDKResume ()
		{
		}
		public static void YIOFFSDKDestroy()
		{	
		}
		public static void YIOFFSDKMoreGame(){
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
					viewMoreGames (obj_Activity.GetRawObject ());
				}
			}
		}

		public static int YIOFFSDKGetSocialType()
		{
			int result = 6;
			var id = Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call<String>("GetChanneId");
			if (!String.IsNullOrEmpty (id)) {
				result = YISDKChannelDataManager.Instance.GetChannelName (id);
			}
			Debug.Log ("GetSocialType, id:" + id + ",result:" + result);
			return result;
		}
			
		public static void  YIOFFSDKPay(string productName){


			var data =IAPDataManager.Instance.GetIAPDataByProductName(productName);
			string id = data != null ? (data.Id-1).ToString() : null;
			if (data != null) {
				
				
				using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
						Singleton<PlatFormManager>.Instance.CheckreceiptProduct = productName;
						pay (obj_Activity.GetRawObject (), id, "GameManager", "PayResult");
					}
				}
			}
		}
			
		
		public static void PayResult(string result){
			Debug.Log ("------------PayResult=" + result);
			var json = new SFJSONObject (result);
			var res = (string)json.get ("result");
			var customParams = (string)json.get ("customParams");

			if ("0" == res) {
				//支付成功
				Singleton<PlatFormManager>.Instance.BuySomethingSuccessCallBack(Singleton<PlatFormManager>.Instance.CheckreceiptProduct);;
			} else if ("1" == res) {
				//支付失败
				GameDebug.LogError ("pay fail");
			} else if ("2" == res) {
				//支付取消
				GameDebug.LogError ("pay cancel");
			}

			Singleton<PlatFormManager>.Instance.CheckreceiptProduct = string.Empty;
		}

		public static void ExitResult(string result){
			//调用正常退出
			Debug.Log ("------------ExitResult=" + result);
			Application.Quit (); 

		}

		static private void OnExitGameButtonOkClick()
		{
			#if UNITY_ANDROID
			Application.Quit(); 
			#endif
		}
	};
}
