/*
 * Holds lazily created, shared lookup tables for enemies, dungeon groups, dungeons, sky temple
 * floors, fight states, VIP descriptions, guide steps and random name parts, each filled from
 * tab-separated text. Most loaders strip carriage returns and double quotes, split on newlines,
 * and skip the header and blank lines. They build one row object per line and key it by ID, so a
 * repeated ID keeps the last row. DungeonTable instead reads a pre-split line array in chunks, and
 * several tables also build secondary indexes by group, map or layer. NameTable keeps raw line
 * lists and joins one random entry from each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra {
	public class TEnemy
	{
		public int mID;
		public string mName;
		public int mRewardID;
		
		public int[] mRoles;
		public int[] mOrder;
		
		public string mModelUrl;
		public float mModelScale;

		public float mViewRange;
		public float mMoveRange;
		
		/// <summary>
		/// Reads sixteen columns: ID, name, reward ID, nine slot cells, then model URL, model
		/// scale, view range and move range. The three floats are parsed in the invariant culture.
		/// </summary>
		public TEnemy( string[] blocks )
		{
			int idx = 0;
			mID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mName = blocks[idx]; idx++;
			mRewardID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mRoles = new int[9];
			mOrder = new int[9];
			
			// Each slot cell holds "role,order", so "12,3" gives role 12 and order 3. An empty
			// cell, or any count of parts other than two, marks the slot with -1 in both arrays.
			for( int i = 0; i < 9; i++ )
			{
				string szRow = blocks[idx].Replace("\"", string.Empty); idx++;
				
				string[] subblocks = szRow.Split(new char[]{','});
				if (subblocks.Length == 2) {
					mRoles[i] = int.Parse( subblocks[0] == string.Empty ? "0" : subblocks[0]);
					mOrder[i] = int.Parse( subblocks[1] == string.Empty ? "0" : subblocks[1]);
				} else {
					mRoles[i] = -1;
					mOrder[i] = -1;
				}
			}
			
			mModelUrl = blocks[idx]; idx++;
			mModelScale = float.Parse(blocks[idx], System.Globalization.CultureInfo.InvariantCulture); idx++;
			mViewRange = float.Parse(blocks[idx], System.Globalization.CultureInfo.InvariantCulture); idx++;
			mMoveRange = float.Parse(blocks[idx], System.Globalization.CultureInfo.InvariantCulture); idx++;
		}
	}
	
	public class EnemyTable
	{
		public Dictionary<int, TEnemy> mEnemies; 
		
		public EnemyTable()
		{
			mEnemies = new Dictionary<int, TEnemy>();
		}
		
		private static EnemyTable m_self = null;
		public static EnemyTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new EnemyTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadEnemyTable(string szText)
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
					TEnemy t = new TEnemy( blocks );
					mEnemies[t.mID] = t; 	
				}
			}
			
			return true;
		}
	}	
	
	public class TDungeonGroup
	{
		public int mGroupID;
		public string mBackgroundAtlasUrl;
		public string mBackgroundName;
		public string mBackgroundTitleAtlasUrl;
		public string mBackgroundTitleName;
		
		/// <summary>
		/// Reads five columns: the group ID, then four background atlas and sprite strings taken as
		/// they are.
		/// </summary>
		public TDungeonGroup( string[] blocks )
		{
			int idx = 0;
			mGroupID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mBackgroundAtlasUrl = blocks[idx]; idx++;
			mBackgroundName = blocks[idx]; idx++;
			mBackgroundTitleAtlasUrl = blocks[idx]; idx++;
			mBackgroundTitleName = blocks[idx]; idx++;
		}
	}
	
	public class DungeonGroupTable
	{
		public Dictionary<int, TDungeonGroup> mGroups; 
		/// <summary>
		/// Maps a map ID to that map's groups, keyed by group ID. It only ever receives groups
		/// whose ID is below 100.
		/// </summary>
		public Dictionary<int, Dictionary<int, TDungeonGroup>> mGroupsByMapID;
		
		public DungeonGroupTable()
		{
			mGroups = new Dictionary<int, TDungeonGroup>();
            mGroupsByMapID = new Dictionary<int, Dictionary<int, TDungeonGroup>>();
		}
		
		private static DungeonGroupTable m_self = null;
		public static DungeonGroupTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new DungeonGroupTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadDungeonGroupTable(string szText)
		{
			string[] lines = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );
			
			bool bIsFirstLine = true;			
			foreach( string line in lines )
			{				
				if ( bIsFirstLine ) {
					bIsFirstLine = false;
					continue;
				}
				
				if ( line == string.Empty  || line == null )
					continue;
				
				string[] blocks = line.Split( new char[] { '\t' } );
				
				if( 2 < blocks.Length )
				{
					TDungeonGroup t = new TDungeonGroup( blocks );
					mGroups[t.mGroupID] = t;


                    // For groups below 100, the background atlas column doubles as a map ID, so it
                    // must be an integer there or int.Parse throws. Group 12 with "3" in that
                    // column is stored as mGroupsByMapID[3][12].
                    if (t.mGroupID < 100)
                    {
                        int nMapId = int.Parse(t.mBackgroundAtlasUrl);
                        if (!mGroupsByMapID.ContainsKey(nMapId))
                        {
                            mGroupsByMapID[nMapId] = new Dictionary<int, TDungeonGroup>();
                        }
                        mGroupsByMapID[nMapId][t.mGroupID] = t;
                    }
				}
			}
			
			return true;
		}
	}

	public class TDungeon
	{
		public int mID;
		public string mName;
		public string mDescription;
		public int mLevelLimitation;
		public List<int> mPreTask;
		public List<int> mPreDungeon;
		public string mPreScript;
		public string mScript;
		
		public int mExperience;
		public int mMoney;
		public int mCredit;
		public int mSophisticate;
		public int mRewardID;
		public int mVitality;

        public int mbHero;
		
		public string mIconAtlasUrl;
		public string mIconName;
		public int mIconX;
		public int mIconY;
		
		public int mDungeonGroupID;
		public string mSceneUrl;
		public string mSceneInfoUrl;
		
		public float mPlayerPosX, mPlayerPosZ, mPlayerRotY;
		
		/// <summary>
		/// Reads twenty-two columns in a fixed order. The steps below cover the cells that are not
		/// a plain string or a defaulted integer.
		/// </summary>
		public TDungeon( string[] blocks )
		{
			int idx = 0;
			mID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mName = blocks[idx]; idx++;
			mDescription = blocks[idx]; idx++;
			mLevelLimitation = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			
			mPreTask = new List<int>();
			mPreDungeon = new List<int>();
			// Prerequisite lists are comma-separated, so "4,7" yields [4, 7]. An empty cell splits
			// into one empty part and therefore yields [0] rather than an empty list.
			string szBlock = blocks[idx].Replace("\"", string.Empty); idx++;
			string[] subblocks = szBlock.Split(new char[]{','});
			foreach(string i in subblocks) {
				mPreTask.Add( int.Parse( i == string.Empty ? "0" : i ));
			}
			
			szBlock = blocks[idx].Replace("\"", string.Empty); idx++;			
			subblocks = szBlock.Split(new char[]{','});
			foreach(string i in subblocks) {
				mPreDungeon.Add( int.Parse( i == string.Empty ? "0" : i ));
			}
			
			mPreScript = blocks[idx]; idx++;
			mScript = blocks[idx]; idx++;
			
			
			mExperience = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mMoney = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mCredit = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mSophisticate = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mRewardID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mVitality = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;

            mbHero = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;

			mIconAtlasUrl = blocks[idx]; idx++;
			mIconName = blocks[idx]; idx++;
			
			// The icon position is "x,y". Anything that does not split into exactly two parts
			// leaves both coordinates at 0.
			szBlock = blocks[idx].Replace("\"", string.Empty); idx++;
			subblocks = szBlock.Split(new char[]{','});
			if (subblocks.Length == 2) {
				mIconX = int.Parse( subblocks[0] == string.Empty ? "0" : subblocks[0]);
				mIconY = int.Parse( subblocks[1] == string.Empty ? "0" : subblocks[1]);
			} else {
				mIconX = 0;
				mIconY = 0;
			}
			
			mDungeonGroupID = int.Parse( blocks[idx] == string.Empty ? "0" : blocks[idx] ); idx++;
			mSceneUrl = blocks[idx]; idx++;
			mSceneInfoUrl = blocks[idx]; idx++;
			
			// The spawn cell has the form "(x, z);rotation". For example, "(1.5, 2);90" loses its
			// brackets and spaces to become "1.5,2;90", giving X 1.5, Z 2 and Y rotation 90. A
			// cell lacking the ';' or the ',' makes the indexing below throw.
			string szPosition = blocks[idx]; idx++;			
			szPosition = szPosition.Replace("(", string.Empty);
			szPosition = szPosition.Replace(" ", string.Empty);
			szPosition = szPosition.Replace(")", string.Empty);
			string[] positions = szPosition.Split(new char[]{';'});
			string[] positionXZ = positions[0].Split(new char[]{','});
			mPlayerPosX = float.Parse(positionXZ[0], System.Globalization.CultureInfo.InvariantCulture);
			mPlayerPosZ = float.Parse(positionXZ[1], System.Globalization.CultureInfo.InvariantCulture);
			mPlayerRotY = float.Parse(positions[1], System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class TSkyTemple
	{
		public int mLayer;
		public int mTemple;
		public string mLayerName;
		public int mEnemyId;
		
		/// <summary>
		/// All four cells are parsed without a default, so an empty layer, temple or enemy ID
		/// throws FormatException.
		/// </summary>
		public TSkyTemple( string[] blocks )
		{
			int idx = 0;
			mLayer = int.Parse( blocks[idx] ); idx++;
			mTemple = int.Parse( blocks[idx] ); idx++;
			mLayerName = blocks[idx]; idx++;
			mEnemyId = int.Parse( blocks[idx] ); idx++;
		}
	}
	
	public class SkyTempleTable
	{
		/// <summary>
		/// The outer key is the layer and the inner key is the temple within that layer.
		/// </summary>
		public Dictionary< int, Dictionary<int, TSkyTemple> > mSkyTempleDict;
		
		public SkyTempleTable()
		{
			mSkyTempleDict = new Dictionary<int, Dictionary<int, TSkyTemple>>();
		}
		
		private static SkyTempleTable m_self = null;
		public static SkyTempleTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new SkyTempleTable();
				}
				
				return m_self;
			}
		}

		/// <summary>
		/// Returns null rather than throwing when either the layer or the temple is absent.
		/// </summary>
		public TSkyTemple getSkyTemple(int layer, int temple) {
			if (mSkyTempleDict.ContainsKey(layer) &&
				mSkyTempleDict[layer].ContainsKey(temple)) {
				return mSkyTempleDict[layer][temple];
			}

			return null;
		}
		
		public bool loadSkyTempleTable(string szText)
		{
			string[] lines = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );
			
			bool bIsFirstLine = true;			
			foreach( string line in lines )
			{				
				if ( bIsFirstLine ) {
					bIsFirstLine = false;
					continue;
				}
				
				if ( line == string.Empty  || line == null )
					continue;
				
				string[] blocks = line.Split( new char[] { '\t' } );

				// There is no column-count check here, so a row with fewer than four columns
				// throws inside the constructor.
				TSkyTemple t = new TSkyTemple( blocks );

				if (!mSkyTempleDict.ContainsKey(t.mLayer)) {
					mSkyTempleDict[t.mLayer] = new Dictionary<int, TSkyTemple>();
				}

				// A repeated layer and temple pair keeps the last row read.
				mSkyTempleDict[t.mLayer][t.mTemple] = t;
			}
			
			return true;
		}

	}

	public class THeroesFightState
	{
		public int mID;
		public int mType;
		public string mName;
		public string mAttribute;
		public int mEffect;
		public int mEffectLast;
		public int mQuality;
		
		public THeroesFightState( string[] blocks )
		{
			int idx = 0;

			mID = int.Parse( blocks[idx] ); idx++;
			mType = int.Parse( blocks[idx] ); idx++;			
			mName = blocks[idx]; idx++;
			mAttribute = blocks[idx]; idx++;
			// The raw effect value is divided by 100 with integer division, which truncates toward
			// zero: "250" becomes 2 and "-150" becomes -1.
			mEffect = int.Parse( blocks[idx] ) / 100; idx++;
            mEffectLast = int.Parse(blocks[idx]); idx++;			
			mQuality = int.Parse( blocks[idx] ); idx++;
		}
	}
	
	public class HeroesFightStateTable
	{
		public Dictionary< int, THeroesFightState > mHeroesFightStateDict;
		
		public HeroesFightStateTable()
		{
			mHeroesFightStateDict = new Dictionary<int, THeroesFightState >();
		}
		
		private static HeroesFightStateTable m_self = null;
		public static HeroesFightStateTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new HeroesFightStateTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadHeroesFightStateTable(string szText)
		{
			string[] lines = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );
			
			bool bIsFirstLine = true;			
			foreach( string line in lines )
			{				
				if( bIsFirstLine ) {
					bIsFirstLine = false;
					continue;
				}
				
				if( line == string.Empty  || line == null )
					continue;
				
				string[] blocks = line.Split( new char[] { '\t' } );

				THeroesFightState t = new THeroesFightState( blocks );
				mHeroesFightStateDict[t.mID] = t;
			}
			
			return true;
		}
	}

	public class VipDescTable
	{
		public Dictionary< int, string > mVipDescs;
		
		public VipDescTable()
		{
			mVipDescs = new Dictionary<int, string >();
		}
		
		private static VipDescTable m_self = null;
		public static VipDescTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new VipDescTable();
				}
				
				return m_self;
			}
		}
		
		/// <summary>
		/// Keeps every non-blank line, including the first, under consecutive keys starting at 0.
		/// Blank lines consume no key, so "a\n\nb" stores 0 as "a" and 1 as "b". A reload
		/// overwrites keys from 0 upward, and any higher keys left by a longer earlier load stay in
		/// place.
		/// </summary>
		public bool loadVipDescTable(string szText)
		{
			string[] lines = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );
			
			int i = 0;
			foreach( string line in lines )
			{				
				if( line == string.Empty  || line == null )
					continue;

				mVipDescs[i] = line;
				i++;
			}
			
			return true;
		}
	}
	
	public class DungeonTable
	{
		public Dictionary<int, TDungeon> mDungeons; 
		/// <summary>
		/// Dungeons grouped by mDungeonGroupID in load order. This index is rebuilt from scratch
		/// when the chunk at offset 0 is loaded.
		/// </summary>
		public Dictionary<int, List<TDungeon>> mDungeonGroups;
		
		public DungeonTable()
		{
			mDungeons = new Dictionary<int, TDungeon>();
			mDungeonGroups = new Dictionary<int, List<TDungeon>>();
		}
		
		private static DungeonTable m_self = null;
		public static DungeonTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new DungeonTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadDungeonTable(string[] szString, int nOffset, int StepSize)
		{	
			bool bIsFirstLine = false;
			
			int nStart = nOffset * StepSize;
			int nLineCount = szString.Length;
			int nEnd = Mathf.Min( (nOffset+1)*StepSize, nLineCount );
			if (nStart == 0) {
				mDungeonGroups.Clear();
				bIsFirstLine = true;			
			}
			
			for (int i=nStart; i<nEnd; ++i){
				string szLine = szString[i];
				if (bIsFirstLine) {
					bIsFirstLine = false;
					continue;
				}
				
				if ( szLine == string.Empty  || szLine == null )
					continue;
				
				string[] blocks = szLine.Split( new char[] { '\t' } );
				
				if( 2 < blocks.Length )
				{
					TDungeon t = new TDungeon( blocks );
					mDungeons[t.mID] = t;
					
					if (!mDungeonGroups.ContainsKey(t.mDungeonGroupID)) {
						mDungeonGroups[t.mDungeonGroupID] = new List<TDungeon>();
					}
					// Loading the same chunk twice without restarting at offset 0 adds its
					// dungeons to their group lists a second time.
					mDungeonGroups[t.mDungeonGroupID].Add(t);
				}
			}
						
			return true;
		}
	}
	
	public class GuideStepTable
	{
		/// <summary>
		/// Maps a guide step ID to the set of UI paths allowed at that step. The int value is
		/// always 1, and only the keys matter.
		/// </summary>
		public Dictionary<int, Dictionary<string, int>> mGuideStepUILimited; 
        /// <summary>
        /// Shared by all rows. Each row with more than four columns overwrites it, so after loading
        /// it holds the value from the last such row, or -1 if no load ever had one.
        /// </summary>
        public int mWordsId = -1;
		
		public GuideStepTable()
		{
			mGuideStepUILimited = new Dictionary<int, Dictionary<string, int>>();
		}
		
		private static GuideStepTable m_self = null;
		public static GuideStepTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new GuideStepTable();
				}
				
				return m_self;
			}
		}
		
		public bool loadGuideStepTable(string szText)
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
					int id = 0;
					string szUiPaths = string.Empty;
					int idx = 0;
					// Columns 0 and 1 are skipped. Column 2 is the step ID and column 3 is the
					// comma-separated UI path list.
					idx++; idx++; id = int.Parse(blocks[idx]); idx++;
					szUiPaths = blocks[idx]; idx++;
					
					string[] uis = szUiPaths.Replace( "\"", string.Empty ).Split(new char[]{','});
					Dictionary<string, int> uilist = null;
					// Rows that share a step ID merge: rows for step 7 with "a,b" and then "c"
					// leave step 7 allowing a, b and c.
					if (mGuideStepUILimited.ContainsKey(id)) {
						uilist = mGuideStepUILimited[id];
					} else {
						uilist = new Dictionary<string, int>();
						mGuideStepUILimited[id] = uilist;
					}

					foreach(string path in uis) {
						uilist[path] = 1;
					}

                    if (blocks.Length > 4)
                    {
                        mWordsId = int.Parse(blocks[idx]); idx++;
                    }
				}
			}
			
			return true;
		}
	}	
	
	public class NameTable
	{		
		/// <summary>
		/// Raw line lists from the two name-part texts. Every line, blank ones included, is an
		/// entry, and both loaders must run before randomName.
		/// </summary>
		string[] mNamePart0;
		string[] mNamePart1;


		public NameTable() {
			
		}
		
		private static NameTable m_self = null;
		public static NameTable Instance
		{
			get
			{
				if(m_self == null)
				{
					m_self = new NameTable();
				}
				return m_self;
			}
		}		
		
		public bool loadNamePart0(string szText) {
			mNamePart0 = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );			
			return true;
		}

		public bool loadNamePart1(string szText) {
			mNamePart1 = szText.Replace( "\r", string.Empty ).Replace( "\"", string.Empty ).Split( new char[] { '\n' } );									
			return true;
		}

		/// <summary>
		/// Scales Random.value to the span and truncates it, so start 0, end 10 and a value of 0.37
		/// give 3.7, then 3.
		/// </summary>
		public int getRandom(int start, int end) {
			return (int)(UnityEngine.Random.value*(end-start) + start);
		}

		/// <summary>
		/// Concatenates one randomly chosen entry from each part list, with the first list's entry
		/// first.
		/// </summary>
		public string randomName() {
			int idx0 = getRandom(0, mNamePart0.Length );
			int idx1 = getRandom(0, mNamePart1.Length );

			return mNamePart0[idx0]+mNamePart1[idx1];
		}
	}

	/// <summary>
	/// Plain data holder with an ID and an X/Y position. Its constructor parses nothing, so callers
	/// must set the fields themselves.
	/// </summary>
	public class TMapTalkNpc
	{
		public int mID;
		public float fPositionX, fPositionY;

		public TMapTalkNpc()
		{
		}
	}
}
