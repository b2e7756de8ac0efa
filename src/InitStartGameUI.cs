/*
 * Drives the startup loading screen: it finds where the resource files are served, downloads the
 * version bundle and then every listed file whose local copy is missing or has the wrong MD5, and
 * afterwards animates a walking figure across the screen. StartDownloadRes starts an HTTP probe
 * whose callback sets m_GetIPResult and m_path. Update polls that state every frame and moves from
 * the version step to the resource step to the end. Downloads are saved through an asynchronous
 * write whose callback sets m_eSaveFile, which Update checks on the next frame. The same Update
 * also scrolls the parallax layers and moves the walking figure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using ObneTra;
using UnityEngine;

public class InitStartGameUI : MonoBehaviour
{
	/// <summary>
	/// Steps run in order: version file, resource files, then finished.
	/// </summary>
	public enum eDownStep
	{
		d_none = 1,
		d_edition,
		d_res,
		d_over
	}

	/// <summary>
	/// State of the HTTP probe; GetCallback writes it and Update reads it, so a failure in either
	/// download step also sets r_failure to force a new probe.
	/// </summary>
	public enum eGetIPResult
	{
		r_none = 1,
		r_ing,
		r_ok,
		r_failure
	}

	/// <summary>
	/// State of the asynchronous file write; s_write means Update just waits.
	/// </summary>
	public enum eSaveFile
	{
		s_none = 1,
		s_write,
		s_write_over
	}

	private bool mStart;

	private GameObject mMid;

	private GameObject mFront;

	/// <summary>
	/// Seconds the walking figure takes to cross the screen; InitAndStart replaces it with a
	/// per-device value.
	/// </summary>
	private float mTotalLoadingTime = 20f;

	public GameObject mBg;

	public GameObject mRoad;

	public GameObject Road;

	public GameObject Down;

	public float mMidSpeed = 1f;

	public float mFrontSpeed = 2f;

	private float FlashNpc_X_Start = -600f;

	public float FlashNpc_X_End = 530f;

	private float mFlash_Npc_AddednY;

	public float mFlash_Npc_OffsetY = 1f;

	private float mStartTime;

	private bool bFlash_Npc_Up = true;

	private GameObject Flash_Npc;

	public UILabel mNumLabel;

	private float mCurDownload;

	private InitGame m_init;

	private eDownStep m_downStep = eDownStep.d_none;

	/// <summary>
	/// Base URL of the resource files, ending in a separator; GetCallback sets it from the URL that
	/// finally answered.
	/// </summary>
	private string m_path;

	private string m_curUrl = string.Empty;

	/// <summary>
	/// Name of the file being fetched; GetCallback strips it from the response URL to get m_path.
	/// </summary>
	private string m_curName;

	private bool m_bStartDown;

	private List<sResStruct> m_DownLst;

	/// <summary>
	/// Position in m_DownLst; while a file downloads it points at that file's entry, and FileIsOK
	/// depends on this.
	/// </summary>
	private int m_Index;

	private int m_Count;

	/// <summary>
	/// Progress share of one list entry, for example 1/40 = 0.025 for 40 entries.
	/// </summary>
	private float m_singleLen;

	private eGetIPResult m_GetIPResult = eGetIPResult.r_none;

	/// <summary>
	/// Time of the last retried probe, used to space retries 10 seconds apart.
	/// </summary>
	private float m_fGetIpTime;

	private WWW m_wwwDown;

	private eSaveFile m_eSaveFile = eSaveFile.s_none;

	private ErrorMgr mErrMge;

	/// <summary>
	/// Highest download progress seen; with m_fWaitTime it detects a stalled download.
	/// </summary>
	private float m_curDownPro;

	private float m_fWaitTime;

	private string m_strEdtName = "resEdition.unity3D";

	private void Start()
	{
		mNumLabel.text = "0.0%";
		float x;
		float y;
		// The background keeps a 4:3 shape and covers the screen: on screens narrower than 3:4 the
		// height fills and the width overflows. For example 720x1280 gives 0.5625, so y = 1280 and
		// x is about 1707.
		if (Global.screenWidth / Global.screenHeight < 0.75f)
		{
			y = Global.screenHeight;
			x = y * 4f / 3f;
		}
		else
		{
			x = Global.screenWidth;
			y = x * 0.75f;
		}
		mBg.transform.localScale = new Vector3(x, y, 1f);
		// The road is twice the background width so that it covers the screen while it scrolls.
		mRoad.transform.localScale = new Vector3(x / 0.5f, mRoad.transform.localScale.y, 1f);
		mMid = GameObject.Find("mid");
		mFront = GameObject.Find("front");
		mErrMge = new ErrorMgr();
	}

	/// <summary>
	/// Entry point: the probe targets the version file at the configured address, and Update starts
	/// the real download once the probe reports r_ok.
	/// </summary>
	public void StartDownloadRes(InitGame init)
	{
		m_init = init;
		m_downStep = eDownStep.d_edition;
		m_path = UnityNetWork.Instance.AndroidIpAddress;
		m_curUrl = m_path + m_strEdtName;
		m_curName = m_strEdtName;
		m_eSaveFile = eSaveFile.s_none;
		StartRequest(m_curUrl);
	}

	private void GetIPAgain(string url)
	{
		// m_fGetIpTime starts at 0, so the first retry can happen only after 10 seconds of game
		// time.
		if (Time.time - m_fGetIpTime > 10f)
		{
			StartRequest(url);
			Debug.LogWarning("StartRequest");
			m_fGetIpTime = Time.time;
		}
	}

	private void StartRequest(string url)
	{
		m_GetIPResult = eGetIPResult.r_ing;
		Debug.LogWarning(url);
		HttpWebRequest obj = WebRequest.Create(url) as HttpWebRequest;
		// Redirects are followed by hand in GetCallback so that m_path ends up pointing at the
		// host that actually serves the file.
		obj.AllowAutoRedirect = false;
		obj.BeginGetResponse(GetCallback, obj);
	}

	private void GetCallback(IAsyncResult asynchronousResult)
	{
		string text = string.Empty;
		bool flag = true;
		string text2 = string.Empty;
		HttpWebRequest httpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
		try
		{
			using (HttpWebResponse httpWebResponse = httpWebRequest.EndGetResponse(asynchronousResult) as HttpWebResponse)
			{
				if (httpWebResponse.StatusCode == HttpStatusCode.Found || httpWebResponse.StatusCode == HttpStatusCode.Found || httpWebResponse.StatusCode == HttpStatusCode.Moved || httpWebResponse.StatusCode == HttpStatusCode.Moved)
				{
					text = httpWebResponse.Headers["Location"];
					text = text.Trim();
					flag = false;
					Debug.Log(text);
				}
				else if (httpWebResponse.StatusCode == HttpStatusCode.OK)
				{
					m_path = httpWebResponse.ResponseUri.ToString().Replace(m_curName, string.Empty);
					m_GetIPResult = eGetIPResult.r_ok;
				}
				else
				{
					text2 = m_path + " " + m_curName + " " + httpWebResponse.StatusCode.ToString();
					m_GetIPResult = eGetIPResult.r_failure;
					if (mErrMge.NeedSend(eErrorType.e_ip_return))
					{
						mErrMge.SendError(new ErrorInfo(eErrorType.e_ip_return, text2));
					}
				}
				httpWebResponse.Close();
				httpWebRequest.Abort();
				if (!flag)
				{
					StartRequest(text);
				}
			}
		}
		catch (Exception ex)
		{
			text2 = ex.Message;
			m_GetIPResult = eGetIPResult.r_failure;
			if (mErrMge.NeedSend(eErrorType.e_getip))
			{
				mErrMge.SendError(new ErrorInfo(eErrorType.e_getip, text2));
			}
		}
	}

	public void EndDownload()
	{
		m_downStep = eDownStep.d_over;
		// From here on the resource address is used as a local file URL.
		UnityNetWork.Instance.ResIPAddress = "file:///" + UnityNetWork.Instance.ResIPAddress;
		Down.SetActiveRecursively(false);
		Road.SetActiveRecursively(true);
		InitAndStart();
	}

	private void InitAndStart()
	{
		mStart = true;
		Flash_Npc = GameObject.Find("flash_npc");
		FlashNpc_X_Start = Flash_Npc.gameObject.transform.localPosition.x;
		mStartTime = Time.time;
		mTotalLoadingTime = GetDeviceLoadingTime();
	}

	/// <summary>
	/// Crossing time in seconds: 15 on Android, 8 on non-mobile clients and 25 on other mobile
	/// ones.
	/// </summary>
	private int GetDeviceLoadingTime()
	{
		int result = 25;
		if (Global.IsAndroid)
		{
			result = 15;
		}
		else
		{
			if (!GameClient.Instance.isMob)
			{
				result = 8;
			}
		}
		return result;
	}

	public void HideWalkingBar(bool hide)
	{
		Road.SetActiveRecursively(!hide);
	}

	/// <summary>
	/// Returns 32 uppercase hex digits with no dashes, or an empty string if the file can't be
	/// opened or read.
	/// </summary>
	public string GetFileMD5(string path)
	{
		string result;
		try
		{
			FileStream inputStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
			byte[] entry = mD5CryptoServiceProvider.ComputeHash(inputStream);
			string text = BitConverter.ToString(entry);
			text = text.Replace("-", string.Empty).ToUpper();
			inputStream.Close();
			result = text;
		}
		catch
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Parses the version text into the list of files to check, resets the counters, asks NtModule
	/// for the local save root and switches to the resource step. A one-character reply is reported
	/// as an error, and the previous ResIPAddress stays in use.
	/// </summary>
	private void CompareRes(WWW www)
	{
		AssetBundle assetBundle = www.assetBundle;
		DownloadManager.Instance.AddOtherLst(assetBundle);
		TextAsset textAsset = assetBundle.Load("resEdition", typeof(TextAsset)) as TextAsset;
		m_DownLst = ResEdition.Instance.InitEditionInfoEx(textAsset.ToString());
		m_Index = 0;
		m_Count = m_DownLst.Count;
		// With an empty list this is infinite, but Update then ends the step on its first pass
		// without using it.
		m_singleLen = 1f / (float)m_Count;
		www.assetBundle.Unload(true);
		string text = NtModule.setting(62914560L);
		if (text.Length == 1)
		{
			if (mErrMge.NeedSend(eErrorType.e_save_path))
			{
				mErrMge.SendError(new ErrorInfo(eErrorType.e_save_path, text));
			}
		}
		else
		{
			UnityNetWork.Instance.ResIPAddress = text;
		}
		m_downStep = eDownStep.d_res;
		m_bStartDown = false;
	}

	/// <summary>
	/// True when the local copy is missing or its hash differs from the listed one.
	/// </summary>
	private bool IsNeedDown(string fileName, string md5)
	{
		string text = UnityNetWork.Instance.ResIPAddress + fileName;
		if (!File.Exists(text))
		{
			return true;
		}
		if (!GetFileMD5(text).Equals(md5))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The write runs asynchronously; setting s_write first makes Update wait until WriteOkCallback
	/// sets s_write_over.
	/// </summary>
	private void SaveFile(WWW www, string name)
	{
		try
		{
			if (!IsRelativeResName(name))
			{
				throw new IOException("Invalid resource name: " + name);
			}
			string text = UnityNetWork.Instance.ResIPAddress + name;
			string directoryName = Path.GetDirectoryName(text);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			m_eSaveFile = eSaveFile.s_write;
			FileStream obj = new FileStream(text, FileMode.Create);
			obj.BeginWrite(www.bytes, 0, www.bytes.Length, WriteOkCallback, obj);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
			string text2 = UnityNetWork.Instance.ResIPAddress + " " + ex.Message;
			// The error type depends on whether the save root contains "sd", ignoring case.
			if (UnityNetWork.Instance.ResIPAddress.ToLower().Contains("sd"))
			{
				if (mErrMge.NeedSend(eErrorType.e_sd_save))
				{
					mErrMge.SendError(new ErrorInfo(eErrorType.e_sd_save, text2));
				}
			}
			else if (mErrMge.NeedSend(eErrorType.e_local_save))
			{
				mErrMge.SendError(new ErrorInfo(eErrorType.e_local_save, text2));
			}
		}
	}

	/// <summary>
	/// Rejects null, empty, and any name with a ".." segment split on either slash: "a/../b" fails,
	/// while "a/b..c" passes.
	/// </summary>
	private static bool IsRelativeResName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		foreach (string segment in name.Split('/', '\\'))
		{
			if (segment.Trim() == "..")
			{
				return false;
			}
		}
		return true;
	}

	private void WriteOkCallback(IAsyncResult result)
	{
		try
		{
			((FileStream)result.AsyncState).EndWrite(result);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
			string text = UnityNetWork.Instance.ResIPAddress + " " + ex.Message;
			if (UnityNetWork.Instance.ResIPAddress.ToLower().Contains("sd"))
			{
				if (mErrMge.NeedSend(eErrorType.e_sd_save))
				{
					mErrMge.SendError(new ErrorInfo(eErrorType.e_sd_save, text));
				}
			}
			else if (mErrMge.NeedSend(eErrorType.e_local_save))
			{
				mErrMge.SendError(new ErrorInfo(eErrorType.e_local_save, text));
			}
		}
		((FileStream)result.AsyncState).Close();
		// Set even after a failed write, so Update goes on to the MD5 check, which catches a bad
		// file and makes the same entry download again.
		m_eSaveFile = eSaveFile.s_write_over;
	}

	/// <summary>
	/// Checks the file against the hash of m_DownLst[m_Index], so m_Index must already point at the
	/// entry that was downloaded.
	/// </summary>
	private bool FileIsOK(string name)
	{
		string text = UnityNetWork.Instance.ResIPAddress + name;
		if (GetFileMD5(text).ToUpper().Equals(m_DownLst[m_Index].md5))
		{
			return true;
		}
		return false;
	}

	private IEnumerator StartEdtWWW(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null)
		{
			Debug.Log(www.error);
			// As with a failed resource download, Update probes again and then loads the file anew.
			m_GetIPResult = eGetIPResult.r_failure;
			m_bStartDown = false;
			if (mErrMge.NeedSend(eErrorType.e_edt_www))
			{
				mErrMge.SendError(new ErrorInfo(eErrorType.e_edt_www, www.error));
			}
		}
		else
		{
			CompareRes(www);
		}
	}

	private void FixedUpdate()
	{
		// mErrMge is created in Start; the check covers frames before that.
		if (mErrMge != null)
		{
			mErrMge.Update();
		}
	}

	private void Update()
	{
		if (m_downStep == eDownStep.d_edition)
		{
			// m_bStartDown stops a second version download from starting while the first one is
			// running.
			if (!m_bStartDown)
			{
				if (m_GetIPResult == eGetIPResult.r_ok)
				{
					m_bStartDown = true;
					StartCoroutine(StartEdtWWW(m_path + m_curName));
				}
				else if (m_GetIPResult == eGetIPResult.r_failure)
				{
					string url = UnityNetWork.Instance.AndroidIpAddress + m_strEdtName;
					GetIPAgain(url);
				}
			}
		}
		else if (m_downStep == eDownStep.d_res)
		{
			// Runs only once, because EndDownload moves the step to d_over.
			if (m_Index >= m_Count)
			{
				EndDownload();
				m_init.GetWebInfoCallback();
			}
			else
			{
				// Counts entries finished in this frame; they are added to m_Index at the end.
				int num = 0;
				if (!m_bStartDown)
				{
					if (m_GetIPResult == eGetIPResult.r_failure)
					{
						string url2 = UnityNetWork.Instance.AndroidIpAddress + m_DownLst[m_Index].name;
						GetIPAgain(url2);
					}
					else if (m_GetIPResult == eGetIPResult.r_ok)
					{
						// Checks up to five entries per frame and skips those already up to date.
						// It stops at the first one that needs a download, and num skipped entries
						// then move m_Index onto it.
						for (int i = 0; i < 5; i++)
						{
							if (m_Index + num >= m_Count)
							{
								break;
							}
							sResStruct sResStruct = m_DownLst[m_Index + num];
							m_curUrl = m_path + sResStruct.name;
							m_curName = sResStruct.name;
							if (IsNeedDown(m_curName, sResStruct.md5))
							{
								m_bStartDown = true;
								m_wwwDown = new WWW(m_curUrl);
								m_curDownPro = 0f;
								m_fWaitTime = Time.time;
								break;
							}
							num++;
						}
					}
				}
				else if (m_eSaveFile == eSaveFile.s_none)
				{
					// A failed download sets r_failure, so the next frames probe again using this
					// entry's name and then pick the same entry.
					if (m_wwwDown.error != null)
					{
						Debug.Log(m_wwwDown.error);
						m_GetIPResult = eGetIPResult.r_failure;
						m_bStartDown = false;
						if (mErrMge.NeedSend(eErrorType.e_down_www))
						{
							mErrMge.SendError(new ErrorInfo(eErrorType.e_down_www, m_wwwDown.error));
						}
					}
					else if (m_wwwDown.isDone)
					{
						SaveFile(m_wwwDown, m_curName);
					}
					// Each rise in progress restarts the clock, so the 120-second limit measures
					// time without progress, not total download time.
					if (!m_wwwDown.isDone && m_wwwDown.progress > m_curDownPro)
					{
						m_curDownPro = m_wwwDown.progress;
						m_fWaitTime = Time.time;
					}
					if (Time.time - m_fWaitTime > 120f)
					{
						Debug.Log("wait 120");
						m_GetIPResult = eGetIPResult.r_failure;
						m_bStartDown = false;
						if (mErrMge.NeedSend(eErrorType.e_wait))
						{
							mErrMge.SendError(new ErrorInfo(eErrorType.e_wait, "wait 120"));
						}
					}
				}
				else if (m_eSaveFile == eSaveFile.s_write_over)
				{
					if (m_wwwDown != null)
					{
						m_wwwDown.assetBundle.Unload(true);
						m_wwwDown = null;
					}
					// If the hash is wrong, num stays 0 and m_bStartDown goes false, so the next
					// frame checks and downloads the same entry again.
					if (FileIsOK(m_curName))
					{
						num = 1;
					}
					else
					{
						Debug.Log(m_curName + " Not FileIsOK");
					}
					m_bStartDown = false;
					m_eSaveFile = eSaveFile.s_none;
				}
				if (num > 0)
				{
					m_Index += num;
					// For example, 40 entries and 3 finished give 0.075, shown as "7.5%"; the
					// value is capped at 1.
					mCurDownload += (float)num * m_singleLen;
					if (mCurDownload > 1f)
					{
						mCurDownload = 1f;
					}
					mNumLabel.text = (mCurDownload * 100f).ToString("f1") + "%";
				}
			}
		}
		if (mMid != null && mFront != null)
		{
			// Scroll wrap width: 1024, or the stored screen width on Android.
			float num2 = 1024f;
			if (Application.platform == RuntimePlatform.Android)
			{
				num2 = Global.oldscreenWidth;
			}
			foreach (UISprite componentsInChild in mFront.GetComponentsInChildren<UISprite>())
			{
				Vector3 localPosition = componentsInChild.gameObject.transform.localPosition;
				localPosition = new Vector3(localPosition.x - mFrontSpeed * Time.deltaTime, localPosition.y, localPosition.z);
				// A sprite that passes -width jumps ahead by twice the width; with 1024, x = -1025
				// becomes 1023.
				if (localPosition.x < 0f - num2)
				{
					localPosition = new Vector3(localPosition.x + num2 * 2f, localPosition.y, localPosition.z);
				}
				componentsInChild.gameObject.transform.localPosition = localPosition;
			}
			foreach (UISprite componentsInChild2 in mMid.GetComponentsInChildren<UISprite>())
			{
				Vector3 localPosition2 = componentsInChild2.gameObject.transform.localPosition;
				localPosition2 = new Vector3(localPosition2.x - mMidSpeed * Time.deltaTime, localPosition2.y, localPosition2.z);
				if (localPosition2.x < 0f - num2)
				{
					localPosition2 = new Vector3(localPosition2.x + num2 * 2f, localPosition2.y, localPosition2.z);
				}
				componentsInChild2.gameObject.transform.localPosition = localPosition2;
			}
		}
		if (mStart)
		{
			// Fraction of the crossing time used, capped at 1. With start -600, end 530 and 7.5 of
			// 15 seconds, x = -35.
			float num3 = (Time.time - mStartTime) / mTotalLoadingTime;
			if (num3 > 1f)
			{
				num3 = 1f;
			}
			Vector3 localPosition3 = Flash_Npc.gameObject.transform.localPosition;
			float x = FlashNpc_X_Start + num3 * (FlashNpc_X_End - FlashNpc_X_Start);
			float y = 0f;
			// The bob moves one offset per frame, not per second, and turns around past ±10, so
			// with offset 1 it swings between about -11 and 11.
			if (mFlash_Npc_AddednY > 10f)
			{
				bFlash_Npc_Up = false;
			}
			else if (mFlash_Npc_AddednY < -10f)
			{
				bFlash_Npc_Up = true;
			}
			if (bFlash_Npc_Up)
			{
				y = localPosition3.y + mFlash_Npc_OffsetY;
				mFlash_Npc_AddednY += mFlash_Npc_OffsetY;
			}
			else
			{
				y = localPosition3.y - mFlash_Npc_OffsetY;
				mFlash_Npc_AddednY -= mFlash_Npc_OffsetY;
			}
			Flash_Npc.gameObject.transform.localPosition = new Vector3(x, y, localPosition3.z);
		}
	}
}
