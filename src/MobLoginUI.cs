/*
 * Fetches two tab-separated server lists over HTTP, builds a table of servers keyed by id, and
 * runs a login screen with three panels (new game, continue game, switch account) that are shown
 * by moving them on or off screen. Start retries the first list until it loads and only fills the
 * table from it, then fetches the second list once and runs the full setup. That setup picks the
 * current server from saved config, adds one button per usable server, points the network layer at
 * the chosen server and subscribes OnLogin to the platform module's login events. Clicks arrive in
 * OnGetChildrenMessage by object name, and login results arrive in OnLogin. StartLoginToServer
 * saves the chosen server, destroys this UI and hands the login events over to GameClient.
 */
using UnityEngine;
using System;
using System.Collections;
using Json;
using ObneTra;
using System.Collections.Generic;
using System.Net;

public class MobLoginUI : UiBase 
{
    public GameObject continueGamePanel;
    public GameObject newGamePanel;
    public GameObject switchAccountPanel;
    public GameObject buttons;
    public GameObject buttonPrefab;
    public MobUIClickButton ConfirmBtn;

    public UILabel loginedInfo;
    public UILabel loginedInfoInSwitchPanel;
    public UILabel lastLoginServer;
    public UILabel curSelectedServer;
    public UILabel version;

    /// <summary>
    /// Keyed by server id and filled by both Startup calls; a later row with an id already present
    /// replaces the earlier entry.
    /// </summary>
    Dictionary<int, ServerInfo> mServerInfo;
    /// <summary>
    /// -1 means no server chosen yet; while it is -1, Startup adopts the first listed server that
    /// has no MinVersion.
    /// </summary>
    int mCurServerID = -1;
    ServerInfo mCurServerInfo;
    /// <summary>
    /// A clicked server is held here and in mSelectedServerID, and only becomes the current server
    /// when the confirm button is pressed.
    /// </summary>
    ServerInfo mSelectedServerInfo;
    int mSelectedServerID;

	LoginStatus mStatus;
    
    static Dictionary<string, int> cd;
	
	/// <summary>
	/// Lets SwitchLoginBtn start one account switch at a time; only a successful OnLogin sets it
	/// back to true.
	/// </summary>
	bool CanConnectNow = true;

    /// <summary>
    /// Indexed by a server's state column, so valid states are 0 to 3; a state of -1 hides the
    /// state sprite instead. State 3 also blocks the confirm button and forces the switch-account
    /// panel.
    /// </summary>
    public static string[] s_state_sprite = {"new", "advance", "full", "weihu"};

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;

        foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>())
        {
            label.font = mFont;
            label.MakePixelPerfect();
        }

        mServerInfo = new Dictionary<int, ServerInfo>();
        mCurServerInfo = null;
        mSelectedServerInfo = null;
        mCurServerID = -1;
        mSelectedServerID = -1;

        mStatus = LoginStatus.LS_Unknown;

        // Hides all three panels while Start is still fetching the server lists.
        SwitchToNothing();

        DownloadManager.Instance.m_bLoadingGameResOK = true;

        GameObject startObj = GameObject.Find("MobStartGame");
        if (startObj != null)
        {
            InitStartGameUI ui = startObj.GetComponent<InitStartGameUI>();
            ui.HideWalkingBar(true);
        }

        if (version != null)
        {
            version.text = "版本号: " + GameClient.Instance.Version;
            version.pivot = UIWidget.Pivot.TopLeft;
            version.MakePixelPerfect();
        }
    }
	
	/// <summary>
	/// Parses rows of tab-separated fields: id, name, host, port, web API URL, then an optional
	/// state and an optional MinVersion. Each host is resolved through DNS, and a row whose host
	/// gives no address, or throws SocketException, is dropped. When bServerListOne is true the
	/// method stops once the table is filled.
	/// </summary>
	void Startup(string mServerListData, bool bServerListOne)
    {
        // Starting from the current id means a default server picked by the first call is kept
        // when the second list is parsed.
        int mFirstServerID = mCurServerID;
		
		string webData = mServerListData;
		// Example: a row "\"3\"\tS3\thost\r\n" becomes the line "3\tS3\thost" once quotes and
		// carriage returns are stripped.
		string[] dataArray = webData.Replace("\r", string.Empty).Replace("\"", string.Empty).Split(new char[] { '\n' });
        bool bFirstLine = true;
        foreach (string line in dataArray)
        {
            if (line == String.Empty || line == null)
            {
                continue;
            }
            
            // The first non-empty line is a header and is skipped.
            if (!bFirstLine)
            {
                string[] args = line.Split(new char[] { '\t' });
                if (args.Length > 2)
                {
					ServerInfo info = new ServerInfo();
                    info.mID = int.Parse(args[0]);
                    info.mName = args[1];

					IPAddress[] IPs;
					try { IPs = Dns.GetHostAddresses(args[2]); }
					catch (System.Net.Sockets.SocketException) { IPs = new IPAddress[0]; }
					if (IPs.Length != 0)
					{
						// Only the first resolved address is kept, stored as a string in mIP.
						info.mIP = IPs[0].ToString();
	                    info.mPort = int.Parse(args[3]);
	                    info.mWebAPIUrl = args[4];
 
	                    // -1 marks a missing state column; the button loop then hides the state
	                    // sprite.
	                    info.state = -1;
	                    if (args.Length > 5)
	                    {
	                        info.state = int.Parse(args[5]);
	                    }
	                    if (args.Length > 6)
	                    {
	                        info.MinVersion = args[6];
	                    }
	
	                    mServerInfo[info.mID] = info;
	 
	                    // A server with any MinVersion is never taken as the default, even when it
	                    // matches the client version.
	                    if (mFirstServerID == -1 && String.IsNullOrEmpty(info.MinVersion))
	                    {
	                        mFirstServerID = info.mID;
	                        mCurServerID = mFirstServerID;
	                    }
					}
                }
            }
            else
            {
                bFirstLine = false;
            }
        }

        if (bServerListOne)
        {
            return;
        }

        String name = ConfigManager.Instance.Username;
        String pass = ConfigManager.Instance.Password;

        // Saved ServerID found means continue game (automatic login below). Otherwise the default
        // server means new game, and with neither, new game with no current server.
        int lastLoginServerID = ConfigManager.Instance.ServerID;
        if (mServerInfo.ContainsKey(lastLoginServerID))
        {
            mCurServerInfo = mServerInfo[lastLoginServerID];
            mCurServerID = lastLoginServerID;
            mStatus = LoginStatus.LS_ContinueGame;
        }
        else if (mServerInfo.ContainsKey(mFirstServerID))
        {
            mCurServerInfo = mServerInfo[mFirstServerID];
            mCurServerID = mFirstServerID;
            mStatus = LoginStatus.LS_NewGame;
        }
        else
        {
            mStatus = LoginStatus.LS_NewGame;
            mCurServerInfo = null;
        }

        Transform root = buttons.transform;
        int onlookId = -1;
        int i = 0;
        var grid = buttons.GetComponent<UIGrid>();
        foreach (int id in mServerInfo.Keys)
        {
            ServerInfo info = mServerInfo[id];

            // A server whose MinVersion differs from the client version gets no button. If it was
            // the current server, the choice falls back to the default server and new game.
            if (!String.IsNullOrEmpty(info.MinVersion) && info.MinVersion != GameClient.Instance.Version)
            {
                if (mCurServerID == info.mID)
                {
                    mCurServerID = mFirstServerID;
                    mCurServerInfo = mServerInfo[mFirstServerID];
                    mStatus = LoginStatus.LS_NewGame;
                }

                continue;
            }

            // A current server in state 3 sends the player to the switch-account panel, where
            // UpdateServerInfo disables confirm.
            if (mCurServerID == info.mID && info.state == 3)
            {
                // 维护状态，是锁定的，则切换到换账户的面板
                mStatus = LoginStatus.LS_SwitchAccount;
            }

            // The "Server_<id>" name is parsed back into the id by OnGetChildrenMessage.
            GameObject btnObj = grid.AddChildFromTemplate(buttonPrefab, "Server_" + id.ToString(), false);
            btnObj.SetActiveRecursively(true);

            // onlookId counts only buttons actually created, so skipped servers do not shift the
            // page chosen below.
            if (mCurServerID == info.mID)
            {
                onlookId = i;
            }

            foreach (UILabel label in btnObj.GetComponentsInChildren<UILabel>())
            {
                label.font = mFont;
                label.text = info.mName;
                label.MakePixelPerfect();
            }

            foreach (UISprite sprite in btnObj.GetComponentsInChildren<UISprite>())
            {
                // Every sprite except ServerState gets the same "Server_<id>" name, so whichever
                // one reports a click carries the id.
                if (sprite.name != "ServerState")
                {
                    sprite.name = "Server_" + id.ToString();
                    sprite.MakePixelPerfect();
                }
            }

            int state = mServerInfo[id].state;
            GameObject stateObj = btnObj.transform.FindChild("ServerState").gameObject;
            if (stateObj)
            {
                if (state >= 0)
                {
                    stateObj.GetComponent<UISprite>().spriteName = s_state_sprite[state];
                }
                else
                {
                    stateObj.GetComponent<UISprite>().enabled = false;
                }
            }

            btnObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            MobUIClickButton btn = btnObj.GetComponentInChildren<MobUIClickButton>();
            btn.mSendMessageObj = gameObject;

            // 销毁所有 UIPanel 组件. 避免影响到外层的 ScrollView.
            foreach(UIPanel panel in btnObj.GetComponentsInChildren<UIPanel>()) {
                Destroy(panel);
            }

            ++i;
        }
        
        grid.Reposition();
        MobUITauch tauch = buttons.transform.parent.GetComponent<MobUITauch>();
        if (tauch != null) {
            // Ceiling division: with 4 per line and 2 per column, 8 fit a page, and 13 buttons
            // give (13 + 7) / 8 = 2 pages.
            int maxCntPerPage = grid.maxPerLine * grid.maxPerColumn;
            tauch.PageCount = (i + maxCntPerPage - 1) / maxCntPerPage;
            if (onlookId >= 0) {
                tauch.CurPage = 0;
                // Example: onlookId 9 with 8 per page gives -9 / 8 = -1, which truncates toward
                // zero to the current server's page index, negated.
                tauch.SwitchToNextPage(- onlookId / maxCntPerPage, false);
            }
        }

        // The web API URL set here becomes the AuthUrl that StartLogin and StartSwitchAccount
        // send.
        if (mCurServerInfo != null)
        {
            UnityNetWork.Instance.IPAddress = mCurServerInfo.mIP;
            UnityNetWork.Instance.Port = mCurServerInfo.mPort;

            InitGame.Instance.webAPIUrl = mCurServerInfo.mWebAPIUrl;
        }

        // StartLoginToServer later removes these handlers and adds GameClient's own.
        if (GameClient.Instance.ntModule != null)
        {
            GameClient.Instance.ntModule.OnLogin += OnLogin;
            GameClient.Instance.ntModule.OnSwitchAccount += OnLogin;
        }

        // Continue game logs in at once with saved credentials; the panel is shown only when
        // OnLogin handles the result.
        switch (mStatus)
        {
		case LoginStatus.LS_NewGame:
            SwitchToNewGame();
			break;
		case LoginStatus.LS_ContinueGame:
            StartLogin();
			break;
		case LoginStatus.LS_SwitchAccount:
            SwitchToSwitchAccount();
			break;
		}
    }
	
	/// <summary>
	/// Retries the first list with no limit; the random query value keeps each request URL
	/// distinct. The parse here fills only the table.
	/// </summary>
	IEnumerator Start()
    {
		while (true)
        {
            WWW www = new WWW(UnityNetWork.Instance.ServerListUrl + "?rand=" + UnityEngine.Random.value.ToString());
            yield return www;

            if (www.error == null)
            {
                Debug.Log(@"ServerList loaded.");
                Startup(www.text, true);
                break;
            }

            Debug.Log("ServerList load failed, retry. " + www.error);
        }
        
        StartCoroutine(StartServerList2());
    }

    /// <summary>
    /// Appends "2" to the list URL and tries once. On failure it still runs Startup with an empty
    /// string, which adds no rows but performs selection, button building and panel setup with the
    /// table from the first list.
    /// </summary>
    IEnumerator StartServerList2()
    {
		while (true)
        {
            WWW www = new WWW(UnityNetWork.Instance.ServerListUrl + "2" + "?rand=" + UnityEngine.Random.value.ToString());
            yield return www;

            if (www.error == null)
            {
                Debug.Log(@"ServerList2 loaded.");
                Startup(www.text, false);
                break;
            }

            // 读取失败就直接进入.
            Startup(string.Empty, false);
            Debug.Log("ServerList2 load failed, retry. " + www.error);

            break;
        }
    }
	
    /// <summary>
    /// Sends the saved credentials and the current web API URL as JSON to the platform module. The
    /// result arrives later in OnLogin.
    /// </summary>
    public void StartLogin()
    {
		String username = ConfigManager.Instance.Username;
        string password = ConfigManager.Instance.Password;

        JsonObject jsonObject = new JsonObject();
        jsonObject["AuthUrl"] = new JsonProperty(InitGame.Instance.webAPIUrl);
        jsonObject["AuthUsername"] = new JsonProperty(username);
        jsonObject["AuthPassword"] = new JsonProperty(password);

        GameClient.Instance.ntModule.login(jsonObject.ToString());
    }

    /// <summary>
    /// Empty username and password ask the module for an account switch; OnSwitchAccount routes its
    /// result to OnLogin as well.
    /// </summary>
    public void StartSwitchAccount()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject["AuthUrl"] = new JsonProperty(InitGame.Instance.webAPIUrl);
        jsonObject["AuthUsername"] = new JsonProperty(string.Empty);
        jsonObject["AuthPassword"] = new JsonProperty(string.Empty);

        GameClient.Instance.ntModule.switchAccount(jsonObject.ToString());
    }

    /// <summary>
    /// Saves the server id first, then closes and destroys this UI and unloads its
    /// "ui/&lt;name&gt;.unity3D" bundle before starting the scene change. Afterwards the module's
    /// events go to GameClient.onNtLogin instead of this object's OnLogin.
    /// </summary>
    public void StartLoginToServer()
    {
        ConfigManager.Instance.ServerID = mCurServerID;
        ConfigManager.Instance.SaveConfig();

        UIManager.Instance.CloseUi(name);
        Global.InitState = ObneTra.eInitState.Init_Net;
        Destroy(gameObject);
        DownloadManager.Instance.UnloadRes("ui/" + name + ".unity3D");

        ChangeSceneMgr.Instance.StartNewScene("Login....");
		
		if (GameClient.Instance.ntModule != null)
        {
            GameClient.Instance.ntModule.OnLogin -= OnLogin;
            GameClient.Instance.ntModule.OnSwitchAccount -= OnLogin;

            GameClient.Instance.ntModule.OnLogin += GameClient.Instance.onNtLogin;
            GameClient.Instance.ntModule.OnSwitchAccount += GameClient.Instance.onNtLogin;
        }
    }

    /// <summary>
    /// Unlike Startup, continue-game status here only shows the continue panel instead of logging
    /// in again.
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();

        switch (mStatus)
        {
		case LoginStatus.LS_NewGame:
            SwitchToNewGame();	
               break;
		case LoginStatus.LS_ContinueGame:
            SwitchToContinueGame();		
               break;
		case LoginStatus.LS_SwitchAccount:
            SwitchToSwitchAccount();		
               break;
		}
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        SwitchToNothing();
    }

    /// <summary>
    /// A panel is shown or hidden by setting its world x to 0 or -10000; the objects stay active.
    /// </summary>
    public void MovePanelIn(GameObject obj)
    {
        Vector3 localPos = obj.transform.position;
        localPos.x = 0;
        obj.transform.position = localPos;
    }

    public void MovePanelOut(GameObject obj)
    {
        Vector3 localPos = obj.transform.position;
        localPos.x = -10000;
        obj.transform.position = localPos;
    }

    public void SwitchToNothing()
    {
        MovePanelOut(continueGamePanel);
        MovePanelOut(switchAccountPanel);
        MovePanelOut(newGamePanel);
    }

    public void SwitchToNewGame()
    {
        MovePanelOut(continueGamePanel);
        MovePanelOut(switchAccountPanel);
        MovePanelIn(newGamePanel);
    }

    public void SwitchToContinueGame()
    {
        UpdateServerInfo();
        MovePanelIn(continueGamePanel);
        MovePanelOut(switchAccountPanel);
        MovePanelOut(newGamePanel);
    }

    public void SwitchToSwitchAccount()
    {
        UpdateServerInfo();
        MovePanelOut(continueGamePanel);
        MovePanelIn(switchAccountPanel);
        MovePanelOut(newGamePanel);
    }

    /// <summary>
    /// Current-server labels and the confirm button are left as they were when no current server is
    /// set; the selection label falls back to a fixed message.
    /// </summary>
    public void UpdateServerInfo()
    {
        String name = ConfigManager.Instance.Username;
        if (mCurServerInfo != null)
        {
            loginedInfo.text = "欢迎回来，" + name + "\r\n";
            loginedInfo.text += "上次登陆服务器：" + mCurServerInfo.mName;

            loginedInfoInSwitchPanel.text = name;
            lastLoginServer.text = mCurServerInfo.mName;

            ConfirmBtn.clickEnabled = (mCurServerInfo.state != 3); // 确定按钮在维护中不可以点击
        }

        if (mSelectedServerInfo != null)
        {
            curSelectedServer.text = mSelectedServerInfo.mName;
        }
        else
        {
            curSelectedServer.text = "没有选择服务器";
        }
    }

    /// <summary>
    /// Dispatches button clicks by object name. A "Server_&lt;id&gt;" name is split on '_' and its
    /// second part parsed, so "Server_12" selects id 12.
    /// </summary>
    void OnGetChildrenMessage(GameObject obj)
    {
        string name = obj.name;

        if (name.StartsWith("Server_"))
        {
            int serverID = int.Parse(name.Split(new char[] { '_' })[1]);
            ServerInfo info = mServerInfo[serverID];
            mSelectedServerInfo = info;
            mSelectedServerID = serverID;
            UpdateServerInfo();

            ConfirmBtn.clickEnabled = (info.state != 3); // 确定按钮在维护中不可以点击
        }
        else
        {
            switch (name)
            {
                case "FuckLoginBtn":
                    break;
                case "NewGameBtn":
                    if (GameClient.Instance.ntModule != null)
                    {
                        StartLogin();
                    }
                    break;
                case "ContinueGameBtn":
                    if (GameClient.Instance.ntModule != null)
                    {
                        StartLoginToServer();
                    }
                    break;
                // With a selection, it becomes the current server and the network target; without
                // one, the player enters with the current server unchanged.
                case "ComfirmBtn":
                    if (mSelectedServerInfo != null)
                    {                  
                        mCurServerInfo = mSelectedServerInfo;
                        mCurServerID = mSelectedServerID;
                        UnityNetWork.Instance.IPAddress = mCurServerInfo.mIP;
                        UnityNetWork.Instance.Port = mCurServerInfo.mPort;

                        InitGame.Instance.webAPIUrl = mCurServerInfo.mWebAPIUrl;
                    }

                    StartLoginToServer();
                    break;
                // Only shows the switch-account panel; SwitchLoginBtn is what actually starts the
                // switch.
                case "SwitchAccountBtn":
                    SwitchToSwitchAccount();
                    mStatus = LoginStatus.LS_SwitchAccount;
                    break;
				case "SwitchLoginBtn":
					if(CanConnectNow)
					{
						CanConnectNow = false;
	                    StartSwitchAccount();
					}
                    break;
            }
        }
    }

    /// <summary>
    /// Handles the results of both login and account switch.
    /// </summary>
    public void OnLogin(JsonObject loginResult)
    {
        Global.DebugLog(loginResult);

        // An empty Error value means success; anything else opens the platform's sign-in again,
        // so refused credentials are not sent again without the player.
        if (loginResult["Error"].Value == string.Empty)
        {
			CanConnectNow = true;
            // 登录成功
            ConfigManager.Instance.Username = loginResult["Username"].Value;
            ConfigManager.Instance.Password = loginResult["Password"].Value;
            ConfigManager.Instance.SaveConfig();

            // The returned SessionID is stored as mIdentifyCode.
            InitGame.Instance.mIdentifyCode = loginResult["SessionID"].Value;

            // 由于nd中的数据滞后, 所以需要手动刷新.
            // 否则, 会误判为新服务器.
            UpdateServerInfo();

            // A current server whose MinVersion differs from the client version clears the
            // reconnect flag, so the player is not sent straight in.
            if (!String.IsNullOrEmpty(mCurServerInfo.MinVersion) && mCurServerInfo.MinVersion != GameClient.Instance.Version)
            {
                Global.isReconnected = false;
            }

            if (Global.isReconnected)
            {
                Global.isReconnected = false;

                StartLoginToServer();
            }
            else
            {
                // New game enters the server at once and continue game shows its panel for
                // confirmation; switch-account status changes nothing, leaving the panel on
                // screen.
                switch (mStatus)
                {
                    case LoginStatus.LS_NewGame:
                        StartLoginToServer();
                        break;
                    case LoginStatus.LS_ContinueGame:
                        SwitchToContinueGame();
                        break;
                }
            }
        }
        else
        {
            // CanConnectNow stays false on this path, so SwitchLoginBtn cannot start a second
            // switch while the sign-in re-opened below is pending.
            Global.DebugLog(loginResult["Error"].Value);

            StartSwitchAccount();
        }
    }
}
