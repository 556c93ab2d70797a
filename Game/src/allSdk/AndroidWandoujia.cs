/*
 * Bridges IPlatform to another Android channel SDK through
 * AllSdkPlatform.instance().callAndroidSdkFunction, naming each call by its SDKFunctionNameEnum
 * member. setPayParameter stores the trade number, price and description that pay sends later, so
 * it must be called before pay. Of the guarded actions, only logout and userCenter have their
 * support flags set; init and the rest return at their guard, while login and pay always call
 * through.
 */
namespace allSdk
{
	using System;
	using LitJson;
	using UnityEngine;

	using static GameClient;
	using ProtoBuf;
	using System.Security.Cryptography;

	public class AndroidWandoujia : IPlatform
	{
        /// <summary>
        /// Set only by setPayParameter; pay forwards these strings without checking them for null.
        /// </summary>
        public string tradeNo = null;
        public string price = null;
        public string desc = null;

		public AndroidWandoujia()
		{
		}

        /// <summary>
        /// Stores the order details in the parameter order tradeNo, price, desc, which is the
        /// reverse of the order pay sends them in.
        /// </summary>
        public void setPayParameter(string tradeNo, string price, string desc)
        {
            this.tradeNo = tradeNo;
            this.price = price;
            this.desc = desc;
        }

		/// <summary>
		/// Returns the name of the AuthPlatform.ANDROID_WANDOUJIA enum member as a string.
		/// </summary>
		public string type { get { return AuthPlatform.ANDROID_WANDOUJIA.ToString(); } }

		/// <summary>
		/// False, so init returns before reaching its SDK call.
		/// </summary>
		public bool isSupportInit
		{
			get
			{
                return false;
			}
		}

        public bool isSupportLogout
		{
			get
			{
                return true;
			}
		}

        /// <summary>
        /// True, so userCenter forwards to the SDK for this channel.
        /// </summary>
        public bool isSupportUserCenter
		{
			get
			{
                return true;
			}
		}

        public bool isSupportShowToolbar
		{
			get
			{
                return false;
			}
		}

        public bool isSupportHideToolbar
		{
			get
			{
                return false;
			}
		}

        public bool isSupportQuit
		{
			get
			{
                return false;
			}
		}

        public bool isSupportSendMessageToSdk {
            get {
                return false;
            }
        }

        public bool isSupportAntiAddictionQuery {
            get {
                return false;
            }
        }

        public bool isSupportRealNameRegister {
            get {
                return false;
            }
        }

		public void init()
		{
            if (!isSupportInit)
            {
                return;
            }
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.init.ToString(), null, string.Empty);
		}

		public void login()
		{
			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.login.ToString(), null, string.Empty);
		}

		/// <summary>
		/// Sends three positional arguments in the order description, price, trade number; a null
		/// field is passed through unchanged.
		/// </summary>
		public void pay()
		{
            object[] obj = new object[]
            {
                this.desc,	//String 商品描述
                this.price,	//String 商品价格，保留2位小数
                this.tradeNo,
            };

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(), obj, string.Empty);
		}

        public void logout()
        {
            if (!isSupportLogout)
            {
                return;
            }
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(), null, string.Empty);
        }

        public void userCenter()
		{
            if (!isSupportUserCenter)
            {
                return;
            }
			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.userCenter.ToString(), null, string.Empty);
		}

        /// <summary>
        /// isSupportShowToolbar is false, so this method and the later guarded actions except
        /// logout and userCenter return without calling the SDK.
        /// </summary>
        public void showToolBar()
		{
            if (!isSupportShowToolbar)
            {
                return;
            }
			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.showToolBar.ToString(), null, string.Empty);
		}

		public void hideToolBar()
		{
            if (!isSupportHideToolbar)
            {
                return;
            }
			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.hideToolBar.ToString(), null, string.Empty);
		}

        public void quit()
        {
            if (!isSupportQuit)
            {
                return;
            }
            
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.quit.ToString(), null, string.Empty);
        }

        public void sendMessageToSDK() {
            if (!isSupportSendMessageToSdk) {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.sendMessageToSDK.ToString(), null, string.Empty);
        }

        public void antiAddictionQuery() {
            if (!isSupportAntiAddictionQuery) {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.antiAddictionQuery.ToString(), null, string.Empty);
        }

        public void realNameRegister() {
            if (!isSupportRealNameRegister) {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.realNameRegister.ToString(), null, string.Empty);
        }

        /// <summary>
        /// These three update hooks have empty bodies, so calling them does nothing for this
        /// channel.
        /// </summary>
        public void checkNeedUpdate()
        {
        }
        public void startSaveUpdate()
        {
        }

        public void startCommonUpdate()
        {
        }
	}
}
