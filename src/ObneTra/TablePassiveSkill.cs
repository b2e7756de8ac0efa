/*
 * Parses tab-separated passive skill rows into one shared dictionary keyed by ID, reading the line
 * array in fixed-size chunks so one load can be spread over several calls. It also provides
 * bit-mask helpers that test, map and list role jobs against a limitation mask. A later row with
 * an existing ID replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra {
	class PassiveSkillTable {
		public Dictionary<int, TPassiveSkill> mPassiveSkills; 

		public PassiveSkillTable() {
			mPassiveSkills = new Dictionary<int, TPassiveSkill>();
		}

		private static PassiveSkillTable m_self = null;
		public static PassiveSkillTable Instance {
			get {
				if (m_self == null) {
					m_self = new PassiveSkillTable();
				}
				
				return m_self;
			}
		}

		public bool loadPassiveSkillTable(string[] szString, int nOffset, int nStepSize) {
			bool bIsFirstStep = true;
			if (nOffset > 0) bIsFirstStep = false;
			
			int nLineCount = szString.Length;
			int nEnd = Mathf.Min( (nOffset+1)*nStepSize, nLineCount );
			int nStart = nOffset*nStepSize;
			for( int i = nStart; i<nEnd; ++i )
			{
				string szLine = szString[i];
				szLine = szLine.Replace("\r",string.Empty);
				
				if (bIsFirstStep) {
					bIsFirstStep = false;
					continue;
				}
				
				if( szLine == string.Empty || szLine == null )
					continue;
				
				string[] blocks = szLine.Split(new char[]{'\t'});
				
				TPassiveSkill temp = new TPassiveSkill( blocks );
				mPassiveSkills[temp.mID] = temp;
			}
			
			return true;
		}
	}

	class RoleJobLimitationChecker {
		public RoleJobLimitationChecker() {
		}

		public static bool check(RoleJob job, int limitation) {
			// A job value of n maps to bit n-1, so a job whose integer value is 3 tests the bit
			// worth 4.
			int ability = (1<<((int)job-1));
			if ((ability & limitation) != 0) {
				return true;
			}

			return false;
		}

		public static RoleJobLimitation convert(RoleJob job) {
            switch (job)
            {
				case RoleJob.RJ_Frigate: {
					return RoleJobLimitation.RJL_Frigate;
				}
				case RoleJob.RJ_Assault: {
					return RoleJobLimitation.RJL_Assault;
				}
				case RoleJob.RJ_Sniper: {
					return RoleJobLimitation.RJL_Sniper;
				}
				case RoleJob.RJ_Ghost: {
					return RoleJobLimitation.RJL_Ghost;
				}
				case RoleJob.RJ_Oracle: {
					return RoleJobLimitation.RJL_Oracle;
				}
				default: {					
					return RoleJobLimitation.RJL_Unknown;
				}
			}
		}

		/// <summary>
		/// Lists the 1-based positions of the low five set bits, each followed by ';'. A mask of 5
		/// (binary 101) gives "1;3;", and a mask with none of those bits set gives an empty string.
		/// </summary>
		public static string convert(int limitation) {
			List<int> values = new List<int>();
			for( int i=0; i<5; ++i) {
				int ability = (1<<i);
				if ((ability & limitation) != 0) {
					values.Add(i+1);
				}
			}

			string content = string.Empty;
			foreach(int value in values) {
				content += value.ToString();
				content += ";";
			}
			return content;
		}
	}
}
