/*
 * Builds error reports, uploads them one at a time over FTP as text files, and shows a dialog for
 * reports that carry a title. ErrorInfo maps each error type to a dialog title, message and exit
 * flag, and prefixes the detail text with the type name. ErrorMgr queues reports in SendError and
 * records their type, so NeedSend returns false for a type after its first report. Each Update
 * call uploads and removes at most one queued report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace ObneTra
{
	public class ErrorInfo
	{
		public string mTitle;
		public string mCon;
		public string mSend;
		public bool mbExit;
		
		public eErrorType mType;
		
		public ErrorInfo(eErrorType type, String exc)
		{
			mType = type;
			mSend = type.ToString() + " " + exc;
			
			switch(type)
			{
			case eErrorType.e_sd_save:
				mTitle = "警告";
				mCon = "SD卡不可用，请检查SD卡！";
				mbExit = true;
				break;
				
			case eErrorType.e_local_save:
				mTitle = "警告";
				mCon = "当前手机内存不足，请清除多余的手机空间！";
				mbExit = true;
				break;
				
			case eErrorType.e_getip:
				mTitle = string.Empty;
				mCon = string.Empty;
				mbExit = false;
				break;
				
			case eErrorType.e_save_path:
				mTitle = "警告";
				mbExit = true;
				// A detail text of "2" selects the low-space message; any other detail selects the
				// settings message.
				if(exc == "2")
					mCon = "当前SD卡剩余空间不足，请加大SD卡容量！";
				else
					mCon = "当前SD卡属性设置出错，请检查SD卡设置！";
				break;
				
			case eErrorType.e_ip_return:
				mTitle = string.Empty;
				mCon = string.Empty;
				mbExit = false;
				break;
				
			case eErrorType.e_down_www:
				mTitle = string.Empty;
				mCon = string.Empty;
				mbExit = false;
				break;
				
			case eErrorType.e_edt_www:
				mTitle = string.Empty;
				mCon = string.Empty;
				mbExit = true;
				break;
				
			case eErrorType.e_wait:
				mTitle = string.Empty;
				mCon = string.Empty;
				mbExit = false;
				break;
			}
		}
	}
	
	public class ErrorMgr
	{
		List<ErrorInfo> mlstError;
		Dictionary<eErrorType, bool> mdictSendType;
		
		private string mstrFtpUrl = "ftp://203.0.113.10/";
		private string mstrAcc = "FTP_USER";
		private string mstrPwd = "FTP_PASSWORD";
		
		public ErrorMgr()
		{
			mlstError = new List<ErrorInfo>();
			mdictSendType = new Dictionary<eErrorType, bool>();
		}
		
		public void UDispose()
		{
			if(mlstError != null)
			{
				mlstError.Clear();
				mlstError = null;
			}
			
			if(mdictSendType != null)
			{
				mdictSendType.Clear();
				mdictSendType = null;
			}
		}
		
		public bool NeedSend(eErrorType type)
		{
			return !mdictSendType.ContainsKey(type);
		}
		
		public void SendError(ErrorInfo err)
		{
			mlstError.Add(err);
			mdictSendType[err.mType] = true;
		}
		
		public void Update()
		{
			if(mlstError != null)
			{
				if(mlstError.Count > 0)
				{
					// Reports go out oldest first. If writing inside Upload's try block fails, the
					// report is still removed and is not retried.
					Upload(mlstError[0]);
					mlstError.RemoveAt(0);
				}
			}
		}
		
		private void Upload(ErrorInfo info)
		{
			DateTime now = DateTime.Now;
			
			// The name combines the local date and time to the second with the device model,
			// without zero padding. Two reports from one device within the same second therefore
			// get the same name.
			string strfilename = now.Year + "_" + now.Month + "_" + now.Day + "_";
			strfilename = strfilename + now.Hour + "_" + now.Minute + "_" + now.Second + "_";
			strfilename = strfilename + UnityEngine.SystemInfo.deviceModel;
			strfilename = strfilename + ".txt";
			
			String url = mstrFtpUrl + strfilename;
			
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(url));
			request.Credentials = new NetworkCredential(mstrAcc, mstrPwd);
			request.KeepAlive = false;
			request.Method = WebRequestMethods.Ftp.UploadFile;
			request.UseBinary = true;
			
			byte[] arrData = Encoding.UTF8.GetBytes(info.mSend);
			int nLengthToSend = arrData.Length;
			request.ContentLength = nLengthToSend;
			
			try
			{
				// An empty payload skips opening the request stream, so nothing is sent, but the
				// dialog below can still appear.
				if(nLengthToSend > 0)
				{
					// Stream to receive the bytes
					Stream newStream = request.GetRequestStream();
					
					newStream.Write(arrData, 0, nLengthToSend);
					
					// Close the request stream
					newStream.Close();
				}
			}
			catch(Exception e)
			{
				Debug.Log(e.Message);
			}
			
			// ErrorInfo gives an empty title to the types that show nothing, so only titled
			// reports open a dialog, and mbExit is passed along with them.
			if(info.mTitle != string.Empty)
			{
				NtModule.dialog(info.mTitle, info.mCon, info.mbExit);
			}
		}
	}
	
}
