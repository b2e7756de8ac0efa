/*
 * Loads formation rows and talking-NPC rows from tab-separated text into two lazily created,
 * shared tables keyed by ID. Each loader removes carriage returns and double quotes, splits on
 * newlines, and skips the header line and blank lines. It passes only rows with more than two
 * columns to the row constructor. A later row with an existing ID replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra {
	public class TFormation
	{
		public int mID;
		public string mName;
		public int mLevel;
		public int mPassiveSkillID;
		public int mAttackPriority;
		public int mLevelLimitation;
		
		public int[] mPosition;
		
		/// <summary>
		/// Reads fifteen columns in order: ID, name, level, passive skill ID, attack priority,
		/// level limitation, then nine position cells. Empty numeric cells become 0, except empty
		/// position cells, which become -1. A non-numeric cell makes int.Parse throw.
		/// </summary>
		public TFormation( string[] blocks )
		{
			int idx = 0;
			mID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mName = blocks[idx]; idx++;
			mLevel = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mPassiveSkillID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mAttackPriority = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mLevelLimitation = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			
			mPosition = new int[9];
			for( int i = 0; i < 9; i++ )
			{
				if (blocks[idx] == string.Empty) {
					mPosition[i] = -1;
				} else {
					mPosition[i] = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx]);
				}
				idx++;
			}
		}
	}
	
	public class FormationTable
	{
		public Dictionary<int, TFormation> mFormations; 
		
		public FormationTable()
		{
			mFormations = new Dictionary<int, TFormation>();
		}
		
		private static FormationTable m_self = null;
		/// <summary>
		/// Created on first access and then shared, so every load adds to the same dictionary
		/// instead of starting fresh.
		/// </summary>
		public static FormationTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new FormationTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadFormationTable(string szText)
		{
			string[] lines = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );
			
			bool bIsFirstLine = true;			
			foreach( string line in lines )
			{				
				if (bIsFirstLine) {
					bIsFirstLine = false;
					continue;
				}
				
				if( line == string.Empty  || line == null )
					continue;
				
				string[] blocks = line.Split( new char[] {'\t'} );
				
				// Rows of two or fewer columns are ignored. A longer row still needs all fifteen
				// columns, or the constructor indexes past the end of the array and throws.
				if( 2 < blocks.Length )
				{
					TFormation t = new TFormation( blocks );
					mFormations[t.mID] = t; 		
				}
			}
			
			return true;
		}
	}	
	
	public class TTalkNpc
	{
		public int mID;
		public string mName;
		public string mMessage;
		public string mModelUrl;
		public float mModelScale;
		public string mAtlas;
		public string mSpriteName;
		
		/// <summary>
		/// Reads seven columns in order. The scale is parsed with the invariant culture, so "1.5"
		/// reads the same under any system locale. An empty scale cell throws FormatException,
		/// whereas an empty ID defaults to 0.
		/// </summary>
		public TTalkNpc( string[] blocks )
		{
			int idx = 0;
			mID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mName = blocks[idx]; idx++;
			mMessage = blocks[idx]; idx++;
			mModelUrl = blocks[idx]; idx++;
			mModelScale = float.Parse( blocks[idx], System.Globalization.CultureInfo.InvariantCulture ); idx++;
			mAtlas = blocks[idx]; idx++;
			mSpriteName = blocks[idx]; idx++;
		}
	}
	
	public class TalkNpcTable
	{
		public Dictionary<int, TTalkNpc> mTalkNpc; 
		
		public TalkNpcTable()
		{
			mTalkNpc = new Dictionary<int, TTalkNpc>();
		}
		
		private static TalkNpcTable m_self = null;
		public static TalkNpcTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new TalkNpcTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadTalkNpcTable(string szText)
		{
			string[] lines = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );
			
			bool bIsFirstLine = true;			
			foreach( string line in lines )
			{				
				if (bIsFirstLine) {
					bIsFirstLine = false;
					continue;
				}
				
				if( line == string.Empty  || line == null )
					continue;
				
				string[] blocks = line.Split( new char[] {'\t'} );
				
				if( 2 < blocks.Length )
				{
					TTalkNpc t = new TTalkNpc( blocks );
					mTalkNpc[t.mID] = t; 	
				}
			}
			
			return true;
		}
	}
}
