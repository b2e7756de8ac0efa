/*
 * Boots the client from a single scene object. Awake stores the screen size in landscape order,
 * picks the resource path suffix and UI scaling for the platform and GPU, and passes settings to
 * the network and client singletons. The Start coroutine reads remote update info, starts the
 * NtModule with JSON options on mobile, and then begins resource download in one of three ways:
 * through the web page, directly, or once the module reports it is ready. FixedUpdate then drives
 * the login steps held in Global.InitState: network start, an optional HTTP login that fills
 * mIdentifyCode, and the game login with that code.
 */
using UnityEngine;
using System.Collections;
using ObneTra;
using Json;

public class InitGame : MonoBehaviour {
	
	public string mstrIpAddress = "192.168.3.62";
	public int mnPort = 8888;
	/// <summary>
	/// Resource base path; Awake appends a folder suffix for texture format on Android and desktop,
	/// or replaces it with a local path on iPhone, and SetIdentifyCode can overwrite it.
	/// </summary>
	public string mstrResSIp = "http://192.168.3.62/product_zn/";
	public string mstrServerListUrl = "http://203.0.113.10/static/serverlist.txt";// 专门用来扫描区服信息的url
	public string webAPIUrl = "http://192.168.3.61/";
    public string updateUrl = "http://192.168.3.61/static/";
    /// <summary>
    /// Sent to the native module as CanMakePayments only in non-debug builds; debug builds always
    /// send true.
    /// </summary>
    public bool canMakePayments;
	
	public AccountType accountType = AccountType.AT_Internal;
	public string mAccount = "Test";
	public string mPwd = "a";
	/// <summary>
	/// Compared as text against the remote version in Start; a remote value that sorts later marks
	/// an update as available.
	/// </summary>
	public string mVersion = string.Empty;
	/// <summary>
	/// Empty means not yet authenticated; FixedUpdate waits on this value to choose between HTTP
	/// login and game login.
	/// </summary>
	public string mIdentifyCode = string.Empty;
	public float mActorZoom = 1.3f;
    public Camera mUICamera = null;
    public bool mbClearCache = false;
	public GameObject mCursorPrefab = null;
	public Transform mStartGamePanle = null;
	public InitStartGameUI mStartGameUi;
	/// <summary>
	/// Ensures that the FixedUpdate path waiting on the native module calls DownloadRes only once.
	/// </summary>
	private bool mAlreadyInitialized;
	
	
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake is the one returned.
    /// </summary>
    static InitGame mInstance = null;
    public static InitGame Instance 
    {
    	get {return mInstance;}
    }
	
	
	void Awake()
	{
        //Cache Cleaning
        if (mbClearCache)
            Caching.CleanCache();
		// Resets the login state and download flags so that a reloaded scene starts the flow from
		// the beginning.
		mAlreadyInitialized = false;
		Global.InitState = eInitState.None;
		DownloadManager.Instance.IsStop = false;
        mInstance = this;
		// Default for the editor and iPhone; the Android and other branches lower it to 40.
		Application.targetFrameRate = 60;
        SysInfo.GetDevice();
        SysInfo.BgLoadingLvl(UnityEngine.ThreadPriority.Low);
        // Must run before the branches below, which scale mUICamera and expect UIManager to
        // already hold it.
        InitGameBefore();
		
		// Stores the dimensions with the longer side as width, so a 720x1280 portrait screen
		// becomes 1280x720 and later ratios are always at least 1.
		if (Screen.width > Screen.height)
        {
            Global.screenWidth = Screen.width;
            Global.screenHeight = Screen.height;
            Global.oldscreenWidth = Screen.width;
            Global.oldscreenHeight = Screen.height;
        }
        else
        {
            Global.screenWidth = Screen.height;
            Global.screenHeight = Screen.width;
            Global.oldscreenWidth = Screen.height;
            Global.oldscreenHeight = Screen.width;
        }

        // Half the height, e.g. 360 for a height of 720; the low-resolution branch scales it
        // further.
        Global.orthographicSize = Global.screenHeight / 2f;
		GameClient.Instance.AccountType = accountType;
		GameClient.Instance.Version = mVersion;
		UnityNetWork.Instance.ServerListUrl = mstrServerListUrl;
		

		// 移动平台专用
		if (Application.platform == RuntimePlatform.Android )
		{
            // A GPU name or vendor match picks the suffix directly; the device table below is read
            // only when neither match succeeds.
            if (SystemInfo.graphicsDeviceName.ToUpper().Contains("POWERVR") || SystemInfo.graphicsDeviceVendor.ToUpper().Contains("IMAGINATION"))
            {
                mstrResSIp += "IP_L/";
            }
            else if (SystemInfo.graphicsDeviceName.ToUpper().Contains("ADRENO") || SystemInfo.graphicsDeviceVendor.ToUpper().Contains("QUALCOMM"))
            {
                mstrResSIp += "QS_L/";
            }
            else
            {
				// The table is a bundled text asset; its header line is skipped, and each later
				// line holds tab-separated brand, model and level.
				TextAsset mTxt = Resources.Load("MobileInfo/mobile", typeof(TextAsset)) as TextAsset;
                string mTextLv = string.Empty;
                // Upper-casing both the table and the device model makes the match
                // case-insensitive, and removing CR lets files with CRLF line endings split
                // cleanly.
                string[] mStrList = mTxt.text.ToUpper().Replace("\r", string.Empty).Split('\n');
                bool IsCont = true;
                string mModel = SystemInfo.deviceModel.ToUpper();
                foreach (string mstr in mStrList)
                {
                    if (IsCont == true)
                    {
                        IsCont = false;
                        continue;
                    }
                    else if (mstr == string.Empty || mstr == null)
                        continue;
                    else
                    {
                        // A line matches when its first and second columns both occur in the
                        // device model; because the loop keeps going, the last matching line sets
                        // the level.
                        string[] mg = mstr.Split('\t');
                        if (!mModel.Contains(mg[0]))
                            continue;
                        else if (!mModel.Contains(mg[1]))
                            continue;
                        else
                            mTextLv = mg[2];
                    }
                }
                bool fot = true;
                // For example, a model containing both columns of the line "ABC\tX100\tB" gets
                // level B and the QS_L/ suffix; an empty or unknown level falls through to the
                // memory check.
                switch (mTextLv)
                {
                    case "A":
                        mstrResSIp += "QS_L/";
                        break;
                    case "B":
                        mstrResSIp += "QS_L/";
                        break;
                    case "C":
                        mstrResSIp += "IP_L/";
                        break;
                    case "D":
                        mstrResSIp += "IP_L/";
                        break;
                    case "E":
                        mstrResSIp += "RGBA16/";
                        break;
                    case "F":
                        mstrResSIp += "RGBA16/";
                        break;
                    case "X":
                        mstrResSIp += "RGBA16/";
                        break;
                    case "S":
                        mstrResSIp += "RGBA32/";
                        break;
                    default:
                        fot = false;
                        break;
                }
                if (!fot)
                {
                    // systemMemorySize is in megabytes, so devices with at least 1 GB get RGBA32/
                    // and the rest get RGBA16/.
                    if (SystemInfo.systemMemorySize >= 1024)
                    {
                        mstrResSIp += "RGBA32/";
                    }               
                    else
                    {
                        mstrResSIp += "RGBA16/";
                    }
                }


            }
           Debug.Log(mstrResSIp);

			GameClient.Instance.isMob = true;
			Global.IsAndroid = true;
			
			float mScreenWH = Global.screenWidth/Global.screenHeight;
			
			// Screens with a height of at least 640 keep zoom 1 and only set LayerZoom when they
			// exceed the 1250x768 reference, e.g. 1920x1080 has a ratio of 1.78, above 1.63, so
			// LayerZoom = 1920/1250 = 1.536.
			if(Global.screenHeight >= 640)
			{
				Global.FontName = "FontS_24";
				// 变比例
				Global.ZoomVal = 1.0f;
				float mSc = 1250.0f/768.0f;
				
				// 宽高屏
				if(mScreenWH > mSc)
				{
					if(Global.screenWidth > 1250.0f)
					{
						Global.LayerZoom = Global.screenWidth / 1250.0f;
					}
				}
				// 高宽屏
				else
				{
					if(Global.screenHeight > 768.0f)
					{
						Global.LayerZoom = Global.screenHeight / 768.0f;
					}
				}
						
			}
			else
			{
				Global.FontName = "FontS_21";
				// Smaller screens scale the UI camera instead: e.g. 800x480 has a ratio of 1.67,
				// so orthographicSize is multiplied by 640/480 = 1.333.
				Global.IsAndroidZoom = true;
				
				if( mScreenWH > 0.75f)
				{
					mUICamera.orthographicSize *= 640.0f / Global.screenHeight;
				}
				else if(mScreenWH < 0.75f)
				{
					mUICamera.orthographicSize *= 960.0f / Global.screenWidth;
				}
				// ZoomVal takes the scaled camera size and is then applied to the stored screen
				// size, so later layout uses the enlarged logical resolution, e.g. 480 becomes 640
				// when the camera size started at 1.
				Global.ZoomVal = mUICamera.orthographicSize;
				
			
			
				Global.orthographicSize *= mUICamera.orthographicSize;
				Global.screenWidth*=Global.ZoomVal;
				Global.screenHeight*=Global.ZoomVal;
			}
			
		
			
			Global.DebugLog("Screen.width : "+Global.screenWidth+"   Screen.height : "+Global.screenHeight);
			Global.DebugLog("Screen.oldwidth : "+Global.oldscreenWidth+"   Screen.oldheight : "+Global.oldscreenHeight);
			
			Application.targetFrameRate = 40;
			
			// Calls the static NtModule helpers during Awake, before Start creates the NtModule
			// component.
			NtModule.setAwake();
			NtModule.isWifiActive();
			AndroidJNIHelper.debug = true;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Only the start panel grows on taller screens; the resource path below ignores GPU
			// type.
			if(Screen.height > 640)	
			{
				mStartGamePanle.localScale *= 1.1f;
			}
			
			Global.ZoomVal = 1.0f;
            Global.FontName = "FontS_24";
			// iPhone loads resources from the app bundle, which is why DownloadRes skips the
			// download UI on this platform.
			mstrResSIp = "file://" + UnityEngine.Application.dataPath + "/Raw/";

			GameClient.Instance.isMob = true;

			// Very wide displays halve the camera size and the logical screen size, e.g. 2048x1536
			// becomes 1024x768 with orthographicSize 384.
			if( Global.screenWidth > 1500.0f)
			{
				mUICamera.orthographicSize = 0.5f;
				Global.screenWidth *= 0.5f;
				Global.screenHeight *= 0.5f;
				Global.oldscreenWidth = Global.screenWidth;
				Global.oldscreenHeight = Global.screenHeight;
				Global.orthographicSize = Global.screenHeight / 2f;
			}
		}
		else 
		{
            // Same GPU, device-table and screen-scaling selection as the Android branch, repeated
            // for every other platform.
            if (SystemInfo.graphicsDeviceName.ToUpper().Contains("POWERVR") || SystemInfo.graphicsDeviceVendor.ToUpper().Contains("IMAGINATION"))
            {
                mstrResSIp += "IP_L/";
            }
            else if (SystemInfo.graphicsDeviceName.ToUpper().Contains("ADRENO") || SystemInfo.graphicsDeviceVendor.ToUpper().Contains("QUALCOMM"))
            {
                mstrResSIp += "QS_L/";
            }
            else
            {
				TextAsset mTxt = Resources.Load("MobileInfo/mobile", typeof(TextAsset)) as TextAsset;
                string mTextLv = string.Empty;
                string[] mStrList = mTxt.text.ToUpper().Replace("\r", string.Empty).Split('\n');
                bool IsCont = true;
                string mModel = SystemInfo.deviceModel.ToUpper();
                foreach (string mstr in mStrList)
                {
                    if (IsCont == true)
                    {
                        IsCont = false;
                        continue;
                    }
                    else if (mstr == string.Empty || mstr == null)
                        continue;
                    else
                    {
                        string[] mg = mstr.Split('\t');
                        if (!mModel.Contains(mg[0]))
                            continue;
                        else if (!mModel.Contains(mg[1]))
                            continue;
                        else
                            mTextLv = mg[2];
                    }
                }
				bool fot = true;
                switch (mTextLv)
                {
                    case "A":
                        mstrResSIp += "QS_L/";
                        break;
                    case "B":
                        mstrResSIp += "QS_L/";
                        break;
                    case "C":
                        mstrResSIp += "IP_L/";
                        break;
                    case "D":
                        mstrResSIp += "IP_L/";
                        break;
                    case "E":
                        mstrResSIp += "RGBA16/";
                        break;
                    case "F":
                        mstrResSIp += "RGBA16/";
                        break;
                    case "X":
                        mstrResSIp += "RGBA16/";
                        break;
                    case "S":
                        mstrResSIp += "RGBA32/";
                        break;
					default:
							fot = false;
                        	break;
                }
                if (!fot)
                {
                    if (SystemInfo.systemMemorySize >= 1024)
                    {
                        mstrResSIp += "RGBA32/";
                    }               
                    else
                    {
						mstrResSIp += "RGBA16/";
                    }
                }
            }
			Debug.Log(mstrResSIp);
			
			GameClient.Instance.isMob = true;
			Global.IsAndroid = true;
			
			float mScreenWH = Global.screenWidth/Global.screenHeight;
			
			if(Global.screenHeight >= 640)
			{
				Global.FontName = "FontS_24";
				// 变比例
				Global.ZoomVal = 1.0f;
				float mSc = 1250.0f/768.0f;
				
				// 宽高屏
				if(mScreenWH > mSc)
				{
					if(Global.screenWidth > 1250.0f)
					{
						Global.LayerZoom = Global.screenWidth / 1250.0f;
					}
				}
				// 高宽屏
				else
				{
					if(Global.screenHeight > 768.0f)
					{
						Global.LayerZoom = Global.screenHeight / 768.0f;
					}
				}
						
			}
			else
			{
				Global.FontName = "FontS_21";
				Global.IsAndroidZoom = true;
				
				if( mScreenWH > 0.75f)
				{
					mUICamera.orthographicSize *= 640.0f / Global.screenHeight;
				}
				else if(mScreenWH < 0.75f)
				{
					mUICamera.orthographicSize *= 960.0f / Global.screenWidth;
				}
				Global.ZoomVal = mUICamera.orthographicSize;
				
			
			
				Global.orthographicSize *= mUICamera.orthographicSize;
				Global.screenWidth*=Global.ZoomVal;
				Global.screenHeight*=Global.ZoomVal;
			}
			
		
			
			Global.DebugLog("Screen.width : "+Global.screenWidth+"   Screen.height : "+Global.screenHeight);
			Global.DebugLog("Screen.oldwidth : "+Global.oldscreenWidth+"   Screen.oldheight : "+Global.oldscreenHeight);
			
			Application.targetFrameRate = 40;
			
			// Overrides the isMob value set above, so on these platforms Start skips the native
			// module and DownloadRes resolves the host name through DNS.
			GameClient.Instance.isMob = false;
		}
		
	}

	/// <summary>
	/// Runs after every Awake; the update check is always made, but only mobile builds pass its
	/// result on.
	/// </summary>
	IEnumerator Start ()
	{
        string updateInfo = string.Empty;
        bool isForce = false;
        string updateDir = string.Empty;
		
		    updateDir = "Android/";
			

        // The random query value gives each request a different URL so that a cached copy is not
        // returned; the file name comes from the account type.
        WWW tmp = new WWW(updateUrl + updateDir + accountType.ToString() + ".txt" + "?rand=" + Random.value.ToString());
        yield return tmp;
        if (tmp.error == null)
        {
            Debug.Log("Update info loaded.");
            string txt = tmp.text;
            // The body must be exactly version,url,force; any other shape, or a request error,
            // leaves updateInfo empty and isForce false.
            string[] blocks = txt.Split(",".ToCharArray());
            if (blocks.Length == 3)
            {
                string version = blocks[0];
                string url = blocks[1];
                string force = blocks[2];
                Debug.Log("version: " + version);
                Debug.Log("update url: " + url);
                // Compared as text, not as numbers; the URL is kept only when the remote version
                // sorts after mVersion, and force is on only for the exact string "1".
                if (string.Compare(version, mVersion) > 0)
                {
                    updateInfo = url;
                    isForce = (force == "1");
                }
            }
        }

        // Creates the native module object and passes it all platform settings as one JSON string;
        // DownloadRes then waits until FixedUpdate sees the module as initialized.
        if (GameClient.Instance.isMob)
        {
			GameObject ntModuleObj = new GameObject();
			GameClient.Instance.ntModule = ntModuleObj.AddComponent("NtModule") as NtModule; 
            ntModuleObj.name="NtModule";

            JsonObject appOptions = new JsonObject();
            appOptions["ModuleType"] = new JsonProperty(accountType.ToString());
            appOptions["AppID"] = new JsonProperty((int)0);
            appOptions["AppKey"] = new JsonProperty("YOUR_APP_KEY");
            appOptions["D_AppID"] = new JsonProperty((int)0);
            appOptions["D_AppKey"] = new JsonProperty("YOUR_D_APP_KEY");
            appOptions["D_Android_MerchantID"] = new JsonProperty("YOUR_D_MERCHANT_ID");
            appOptions["D_Android_MerchantKey"] = new JsonProperty("YOUR_D_MERCHANT_KEY");
            appOptions["D_Android_GameID"] = new JsonProperty("2");
            appOptions["D_Android_ServerID"] = new JsonProperty("1");
            appOptions["D_Android_DesKey"] = new JsonProperty("YOUR_D_DES_KEY");
            appOptions["D_IOS_MerchantID"] = new JsonProperty("YOUR_D_MERCHANT_ID");
            appOptions["D_IOS_MerchantKey"] = new JsonProperty("YOUR_D_MERCHANT_KEY");
            appOptions["D_IOS_GameID"] = new JsonProperty("3");
            appOptions["D_IOS_ServerID"] = new JsonProperty("1");
            appOptions["D_IOS_DesKey"] = new JsonProperty("YOUR_D_DES_KEY");
            appOptions["LeYou_AppID"] = new JsonProperty("YOUR_LEYOU_APP_ID");
            appOptions["LeYou_Partner"] = new JsonProperty("YOUR_LEYOU_PARTNER");
            appOptions["LeYou_ServerID"] = new JsonProperty("1");

            appOptions["SQ_IOS_API_KEY"] = new JsonProperty("YOUR_SQ_API_KEY");
            appOptions["SQ_IOS_GameServer_ID"] = new JsonProperty((int)10);
            appOptions["SQ_IOS_Channel_ID"] = new JsonProperty("YOUR_SQ_CHANNEL_ID");

            // Debug builds send one set of ids and force DebugMode and CanMakePayments on; release
            // builds send another set and the inspector's canMakePayments.
            if (Debug.isDebugBuild)
            {
                appOptions["UC_Android_CPID"] = new JsonProperty((int)1);
                appOptions["UC_Android_GameID"] = new JsonProperty((int)36);
                appOptions["UC_Android_ServerID"] = new JsonProperty((int)40);
                appOptions["UC_IOS_CPID"] = new JsonProperty((int)1);
                appOptions["UC_IOS_GameID"] = new JsonProperty((int)37);
                appOptions["UC_IOS_ServerID"] = new JsonProperty((int)41);
                appOptions["DebugMode"] = new JsonProperty((bool)true);
                appOptions["CanMakePayments"] = new JsonProperty((bool)true);
            }
            else
            {
                appOptions["UC_Android_CPID"] = new JsonProperty((int)0);
                appOptions["UC_Android_GameID"] = new JsonProperty((int)0);
                appOptions["UC_Android_ServerID"] = new JsonProperty((int)1412);
                appOptions["UC_IOS_CPID"] = new JsonProperty((int)0);
                appOptions["UC_IOS_GameID"] = new JsonProperty((int)0);
                appOptions["UC_IOS_ServerID"] = new JsonProperty((int)1413);
                appOptions["DebugMode"] = new JsonProperty((bool)false);
                appOptions["CanMakePayments"] = new JsonProperty((bool)canMakePayments);
            }
            // Empty and false unless Start found a newer remote version.
            appOptions["UpdateUrl"] = new JsonProperty(updateInfo);
            appOptions["ForceUpdate"] = new JsonProperty(isForce);
            GameClient.Instance.ntModule.startup(appOptions.ToString());
            // Purchase results from the native module are passed to GameClient.onBuyProduct.
            GameClient.Instance.ntModule.OnBuyProduct += new NtModule.PBuyProduct(GameClient.Instance.onBuyProduct);
        }

        // Selects how resource download begins: the web player asks the page and waits for
        // SetIdentifyCode, platforms without a module start at once, and module platforms wait for
        // FixedUpdate.
        if (Application.isWebPlayer)
        {
            AppInfoFromWeb();
        }
        else if (GameClient.Instance.ntModule == null)
        {
            DownloadRes();
        }

        GameClient.Instance.ActorZoom = mActorZoom;
	}
	
	// 设置游戏启动文件
	void SetIdentifyCode(string param)
	{
		// A value with '|' must have exactly four parts, code|host|port|resource path, e.g.
		// "tok|host|8888|res/"; with any other count, nothing is assigned, yet the log line and
		// the download still run. int.Parse throws on a port that is not numeric.
		if(param.Contains("|"))
		{
			string[] ss = param.Split('|');
			if( ss.Length == 4)
			{
				mIdentifyCode = ss[0];
				mstrIpAddress = ss[1];
				mnPort = int.Parse(ss[2]);
				mstrResSIp = ss[3];
			}
			
			Global.DebugLog("Server Info-->" + mstrIpAddress + ":"+  mnPort + ":" +mstrResSIp);
		}
		else
		{
			mIdentifyCode = param;		
		}

		DownloadRes();
	}
	
	// 启动Web版验证
	void AppInfoFromWeb()
	{
		// Asks the hosting page to run its AppInfo function with "start".
		Application.ExternalCall("AppInfo","start");
	}
	
	// 回调函数 用来启动游戏
	public void GetWebInfoCallback()
	{
        // Loads the startup resources and the first map, then creates the cursor, which is kept
        // across scene loads.
        StartInit();
		
		GameObject asf_Cursor = (GameObject)GameObject.Instantiate(mCursorPrefab, Vector3.zero, Quaternion.identity);
        if (asf_Cursor)
            DontDestroyOnLoad(asf_Cursor);
	}
	
	/// <summary>
	/// Logs in with a blocking POST: the form-encoded, escaped credentials are sent, the whole
	/// response is read, and the JSON "token" field, stripped of its quotes, becomes mIdentifyCode.
	/// The frame waits until the server replies.
	/// </summary>
	void dHttpLogin(string username , string password)
	{
		System.Net.HttpWebRequest httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://connect.d.cn/open/member/login/");
		httpRequest.Method="POST";
		
		string data = "serverName=zhizunbao&appId=0&needRemember=0&userId="+System.Uri.EscapeDataString(username)+"&password="+System.Uri.EscapeDataString(password);
		byte[] bytes= System.Text.Encoding.UTF8.GetBytes(data);
		
		httpRequest.ContentType = "application/x-www-form-urlencoded";
		httpRequest.ContentLength = bytes.Length;

		System.IO.Stream reqStream = httpRequest.GetRequestStream();
		reqStream.Write(bytes, 0, bytes.Length);
		reqStream.Close();
		
		System.Net.WebResponse response = httpRequest.GetResponse(); 
		//处理返回结果       
		 reqStream = response.GetResponseStream(); 
		System.IO.StreamReader streamReader = new System.IO.StreamReader(reqStream);
		string returnStr = streamReader.ReadToEnd();             
		streamReader.Close();
		reqStream.Close();        
		response.Close();  
		
		JsonObject jsonObj = new JsonObject(returnStr);
		mIdentifyCode = jsonObj["token"].ToString().Replace("\"",string.Empty);;
	}
	
	/// <summary>
	/// Logs in with a GET to the loginex endpoint; the plain response body becomes mIdentifyCode.
	/// </summary>
	IEnumerator httpLogin(string uri,string username, string password)
	{
		WWW tmp = new WWW(uri+"loginex?username="+System.Uri.EscapeDataString(username)+"&password="+System.Uri.EscapeDataString(password));
		yield return tmp;
		if (tmp.error != null)
		{
			// Moving the state back makes FixedUpdate try the HTTP login again on a later step.
			Global.InitState = eInitState.Init_HttpLogin;
			yield break;
		}
		
		mIdentifyCode = tmp.text;
	}
	/// <summary>
	/// 帧刷新
	/// </summary>
	void FixedUpdate ()
	{
		// Moves the login state forward at most one step per call; each later step waits for a
		// connected network and the right state of mIdentifyCode.
		if(Global.InitState == eInitState.Init_Net)
		{					
			StartNet();
			GameClient.Instance.Init();
			// A code already supplied, e.g. by SetIdentifyCode, skips the HTTP login.
			if(mIdentifyCode != string.Empty)
			{
				Global.InitState = eInitState.Init_GameLogin;
			}
			else
			{
				Global.InitState = eInitState.Init_HttpLogin;
			}

			ObneTra.UnityNetWork.Instance.MyProtocol.StartTime();
		}
		else if(Global.InitState == eInitState.Init_HttpLogin)
		{
			// 网络是否连接成功
			if(UnityNetWork.Instance.IsNetConnect() && mIdentifyCode == string.Empty)
			{
				// AT_D accounts use the blocking POST login; the rest start the coroutine, whose
				// result arrives later.
				if(GameClient.Instance.AccountType == AccountType.AT_D)
				{
                    dHttpLogin(mAccount, mPwd);
				}
				else
				{
					StartCoroutine( httpLogin(webAPIUrl,mAccount,mPwd) );
				}
				// The state moves on at once; the GameLogin step waits until mIdentifyCode is
				// filled, and a failed coroutine moves the state back.
				Global.InitState = eInitState.Init_GameLogin;
			}
		}
		else if(Global.InitState == eInitState.Init_GameLogin)
		{
			// 网络是否连接成功
			if(UnityNetWork.Instance.IsNetConnect() && mIdentifyCode != string.Empty)
			{				
				// 开始登陆
				StartLogin();
				// Init_Over matches none of the branches, so once the module is ready the last
				// branch can still run.
				Global.InitState = eInitState.Init_Over;
			}
		}
		else if(GameClient.Instance.ntModule!=null && !mAlreadyInitialized && GameClient.Instance.ntModule.initialized)
		{
			mAlreadyInitialized = true;
			DownloadRes();
		}
	}
	
	/// <summary>
	/// Once a frame: the network messages received since the last frame, then GameClient's
	/// per-frame work.
	/// </summary>
	void Update()
	{
		UnityNetWork.Instance.MyProtocol.Update();
		GameClient.Instance.Update();
	}
	
    /// <summary>
    /// Passes host, port and resource path to UnityNetWork, then starts the download UI or, on
    /// iPhone, skips straight to game init.
    /// </summary>
    void DownloadRes()
    {
        if (GameClient.Instance.isMob == false)
        {
            try
            {
                // A DNS failure is only logged, so UnityNetWork.IPAddress stays unchanged; mobile
                // builds keep whatever address UnityNetWork already holds.
                System.Net.IPAddress[] hostAddrs = System.Net.Dns.GetHostAddresses(mstrIpAddress);
                UnityNetWork.Instance.IPAddress = hostAddrs[0].ToString();  
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log(e.Message);
            }
        }
        UnityNetWork.Instance.Port = mnPort;
		UnityNetWork.Instance.ResIPAddress = mstrResSIp;

        if (UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer)
        {
            UnityNetWork.Instance.AndroidIpAddress = mstrResSIp;
            // The UI gets this instance so that it can call back into it when the download ends.
            mStartGameUi.StartDownloadRes(this);

        }
        else
        {
            mStartGameUi.EndDownload();
            GetWebInfoCallback();
        }
    }
    /// <summary>
    ///  开始登陆
    /// </summary>
	void StartLogin()
	{
		GameClient.Instance.login(mIdentifyCode);
	}
    /// <summary>
    /// 加载初始化资源
    /// </summary>
	void StartInit()
	{
        
		// Order matters: scene objects and UIManager are set up before the config resources load,
		// and the map loads last.
		SceneManager.Instance.InitResGameObject();
		UIManager.Instance.Init();
		DownLoadConfig.LoadInitRes();
		SceneManager.Instance.StartLoadMap(10001);
	}
	
	void StartNet()
	{
		UnityNetWork.Instance.StartNetWork();
	}
	
	void InitGameBefore()
	{
		// Keeps the UI camera across scene loads; mUICamera must be assigned in the inspector,
		// since Awake uses it right away.
		DontDestroyOnLoad(mUICamera.gameObject); 
		UIManager.Instance.UICamera = mUICamera;
	}
}
