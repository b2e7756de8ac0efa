/*
 * Decodes fight results and formation data from a byte buffer into plain object trees. Each
 * parsing constructor reads its fields in a fixed order starting at offset and advances offset by
 * ref. This lets a caller chain several reads over one buffer, with each reader starting where the
 * previous one stopped. Counts read early decide how many nested entries follow. FightResult nests
 * attack records, per-target records and state entries, and Formation nests FormationRoleInfo and
 * FormationInfo, all reading through the same offset.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace ObneTra
{
	// 装备表
	public class FightEquipment
	{	
		/// <summary>
		/// FightResult reads these as three consecutive 4-byte integers, so each entry takes 12
		/// bytes of the buffer.
		/// </summary>
		public int	mType;		// 装备种类
		public int	mID;        // 装备ID
		public int	mPosition;	// 装备栏位置
	}
	
	// 角色信息
	public class FightRoleInfo
	{
		/// <summary>
		/// Filled from a 27-byte entry: ID, wrap ID, level, life, morale and skill ID take 4 bytes
		/// each, and job, gender and position take 1 byte each.
		/// </summary>
		public int			mID;			// 角色ID
		public RoleJob   	mJob;			// 角色职业
		public int			mGender;		// 角色性别
		public int			mWrapID;		// 角色框ID
		public int			mLevel;			// 角色级别
		public int			mLife;			// 角色气血
		public int			mMorale;		// 角色士气
		public int			mSkillID;		// 角色技能ID
		public int			mPosition;		// 角色位置
		
	}
	
	// 战斗记录 技能状态信息
	public class FightRecordStateInfo
	{
		/// <summary>
		/// Each entry is 17 bytes: target index, state ID, damage and current life are 4-byte
		/// integers, and status is a single byte between state ID and damage.
		/// </summary>
		public int		mTargetIndex;
		public int		mStateID;
		public int		mStatus;
		public int		mDamage;
		public int      mCurLife;
	}
	
	// 战斗记录 目标
	public class FightRecordOneTarget
	{
		/// <summary>
		/// Each entry is 35 bytes. The two indices and the five flags are single bytes, and the
		/// other seven fields are 4-byte integers. A flag is true only when its byte is exactly 1,
		/// so any other value, including 2, reads as false.
		/// </summary>
		public int	mSrcIndex;              // 攻击者序号
	    public int 	mDstIndex;              // 目标序号
	    public int 	mSkillID;         		// 技能ID
	    public bool	mIsCritical;            // 是否暴击
	    public bool	mIsDodge;               // 是否闪避
	    public bool	mIsBlock;               // 是否格挡
	    public bool	mIsParry;				// 是否反击
	    public int  mDamage;           		// 伤害值
	    public int 	mParryDamage;			// 反击伤害值
	    public int   mSrcLife;             	// 攻击方当前气血
	    public int   mSrcMorale;           	// 攻击方当前士气
	    public int   mDstLife;              // 被攻击方当前气血
	    public int   mDstMorale;            // 被攻击方当前士气
	    public bool 	mIsParryCritical;		// 反击是否暴击
	}
	
	// 战斗记录 一次攻击
	public class FightAttackRecord
	{
		/// <summary>
		/// The parser creates the list after reading this count; the class has no constructor, so
		/// the field is null until then.
		/// </summary>
		public int mAttackNum;
		public List<FightRecord> mFightRecord;
		
	}
	// 战斗记录 攻击多个对象
	public class FightRecord
	{
		/// <summary>
		/// These three counts form a 12-byte header read before the lists; after parsing they equal
		/// the Count of mRecords, mStateInfoBeforeSkill and mStateInfo.
		/// </summary>
		public int mRecordNum;
		public int mStateInfoBeforeSkillNum;
		public int mStateInfoNum;
	    public List<FightRecordOneTarget>  mRecords;
	    public List<FightRecordStateInfo> mStateInfoBeforeSkill;
		public List<FightRecordStateInfo> mStateInfo;
		
		/// <summary>
		/// The lists start empty, so the parser can Add to them directly and a record with zero
		/// counts still has non-null lists.
		/// </summary>
		public FightRecord()
		{
			mRecords = new List<FightRecordOneTarget>();
			mStateInfoBeforeSkill = new List<FightRecordStateInfo>();
			mStateInfo = new List<FightRecordStateInfo>();
		}	
	}
	
	// 战斗结果
	public class FightResult
	{
		public bool    	mIsSrcWin;         				// 攻方赢？
	    public string	mSrcName;						// 攻方名称
	    public string	mDstName;						// 守方名称
	    public int	   	mSrcRoleNum;         			// 攻方角色数量
	    public int     	mDstRoleNum;         			// 守方角色数量
	    public int		mSrcEquipmentNum;				// 攻方装备数量
	    public int 		mDstEquipmentNum;				// 守方装备数量
	    public int   	mFightRecordNum;   				// 攻击记录数量
	    
	    public List<FightRoleInfo>      mRoles;				// 角色信息
		public List<FightEquipment> 	mSrcEquipments;		// 攻方装备
		public List<FightEquipment> 	mDstEquipments;		// 守方装备
		public List<FightAttackRecord>  mFightRecord;		// 战斗记录
		
		/// <summary>
		/// Layout: a 137-byte header (win flag, two 64-byte names, four 1-byte counts, a 4-byte
		/// record count), then attacker roles, attacker equipment, defender roles, defender
		/// equipment and the attack records. Example: 2 attacker roles, 1 attacker item, 3 defender
		/// roles and no defender items put the attack records 137 + 54 + 12 + 81 = 284 bytes after
		/// the start. A buffer shorter than the counts imply throws partway, with offset left where
		/// reading stopped.
		/// </summary>
		public FightResult( byte[] data, ref int offset )
		{
			mRoles = new List<FightRoleInfo>();
			mSrcEquipments = new List<FightEquipment>();
			mDstEquipments = new List<FightEquipment>();
			mFightRecord = new List<FightAttackRecord>();
			
			// IsSrcWin
			mIsSrcWin  = ( data[offset] == 1);
			offset += 1;
			
			// mSrcName;						// 攻方名称
			mSrcName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
			// The full 64 bytes are skipped whatever the name's length, and the decode above
			// removes every NUL character, not only the trailing padding.
			offset += 64;
			
			// mDstName;						// 守方名称
			mDstName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
			offset += 64;
			
			// mSrcRoleNum;         			// 攻方角色数量
			mSrcRoleNum = data[offset];
			// These four counts are single bytes, so each side holds at most 255 roles and 255
			// equipment entries.
			offset += 1;
			
			// mDstRoleNum;         			// 守方角色数量
			mDstRoleNum = data[offset];
			offset += 1;
			
			// mSrcEquipmentNum;				// 攻方装备数量
			mSrcEquipmentNum = data[offset];
			offset += 1;
			
			// mDstEquipmentNum;				// 守方装备数量
			mDstEquipmentNum = data[offset];
			offset += 1;
			
			// mFightRecordNum;   				// 攻击记录数量
			mFightRecordNum = BitConverter.ToInt32(data, offset);
			offset += 4;
			
			// mRoles;				// 角色信息
			for(int i=0; i<mSrcRoleNum; ++i)
			{
				// Attacker roles are added to mRoles first and defender roles after them, so the
				// first mSrcRoleNum entries belong to the attacker.
				FightRoleInfo role = new FightRoleInfo();
				
				// mID;			// 角色ID
				role.mID = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mJob;		// 角色职业
                role.mJob = (RoleJob)data[offset];
                offset += 1;
                
                // mGender;		// 角色性别
                role.mGender = data[offset];
                offset += 1;
                
                // mWrapID;		// 角色框ID
                role.mWrapID = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mLevel;		// 角色级别
                role.mLevel = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mLife;		// 角色气血
                role.mLife = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mMorale;		// 角色士气
                role.mMorale = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mSkillID;		// 角色技能ID
                role.mSkillID = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mPosition;		// 角色位置
                role.mPosition = data[offset];
                offset += 1;
                
                mRoles.Add(role);
			}
			
			// Attacker equipment sits between the two role blocks; reordering these loops would
			// shift every later read.
			for(int i=0; i<mSrcEquipmentNum; ++i)
			{
				FightEquipment equipment = new FightEquipment();
				
				// mType;		// 装备种类
				equipment.mType = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				// mID;        // 装备ID
				equipment.mID = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				// mPosition;	// 装备栏位置
				equipment.mPosition = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				mSrcEquipments.Add(equipment);
			}
			
			// Same 27-byte layout as the attacker roles, appended after them in mRoles.
			for(int i=0; i<mDstRoleNum; ++i)
			{
				FightRoleInfo role = new FightRoleInfo();
				
				// mID;			// 角色ID
				role.mID = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mJob;		// 角色职业
                role.mJob = (RoleJob)data[offset];
                offset += 1;
                
                // mGender;		// 角色性别
                role.mGender = data[offset];
                offset += 1;
                
                // mWrapID;		// 角色框ID
                role.mWrapID = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mLevel;		// 角色级别
                role.mLevel = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mLife;		// 角色气血
                role.mLife = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mMorale;		// 角色士气
                role.mMorale = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mSkillID;		// 角色技能ID
                role.mSkillID = BitConverter.ToInt32(data, offset);
                offset += 4;
                
                // mPosition;		// 角色位置
                role.mPosition = data[offset];
                offset += 1;
                
                mRoles.Add(role);
			}
			
			for(int i=0; i<mDstEquipmentNum; ++i)
			{
				FightEquipment equipment = new FightEquipment();
				
				// mType;		// 装备种类
				equipment.mType = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				// mID;        // 装备ID
				equipment.mID = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				// mPosition;	// 装备栏位置
				equipment.mPosition = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				mDstEquipments.Add(equipment);
			}	
			
			// 战斗记录
			for(int i=0; i<mFightRecordNum; ++i)
			{
				FightAttackRecord fr = new FightAttackRecord();
				
				// Each attack record starts with a 4-byte count of FightRecord entries, and each
				// entry carries its own three-count header before its targets and state lists.
				fr.mAttackNum = BitConverter.ToInt32(data, offset);
				offset += 4;
				
				fr.mFightRecord = new List<FightRecord>();
				for(int ai=0; ai<fr.mAttackNum; ++ai)
				{
					FightRecord attack = new FightRecord();
					attack.mRecordNum = BitConverter.ToInt32(data, offset);
					offset += 4;
					attack.mStateInfoBeforeSkillNum = BitConverter.ToInt32(data, offset);
					offset += 4;
					attack.mStateInfoNum = BitConverter.ToInt32(data, offset);
					offset += 4;
					
					// records
					for(int j=0; j<attack.mRecordNum; ++j)
					{					
						FightRecordOneTarget target = new FightRecordOneTarget();
						
						// mSrcIndex;              	// 攻击者序号
						target.mSrcIndex = data[offset];
						offset += 1;
						
					    // mDstIndex;              	// 目标序号
					    target.mDstIndex = data[offset];
					    offset += 1;
					    
					    // mSkillID;         		// 技能ID
					    target.mSkillID = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mIsCritical;            	// 是否暴击
					    target.mIsCritical = ( data[offset] == 1 );
					    offset += 1;
					    
					    // mIsDodge;               	// 是否闪避
					    target.mIsDodge = ( data[offset] == 1 );
					    offset += 1;
					    
					    // mIsBlock;               	// 是否格挡
					    target.mIsBlock = ( data[offset] == 1 );
					    offset += 1;
					    
					    // mIsParry;				// 是否反击
					    target.mIsParry = ( data[offset] == 1 );
					    offset += 1;
					    
					    // mDamage;           		// 伤害值
					    target.mDamage = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mParryDamage;				// 反击伤害值
					    target.mParryDamage = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mSrcLife;             	// 攻击方当前气血
					    target.mSrcLife = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mSrcMorale;           	// 攻击方当前士气
					    target.mSrcMorale = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mDstLife;              	// 被攻击方当前气血
					    target.mDstLife = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mDstMorale;            	// 被攻击方当前士气
					    target.mDstMorale = BitConverter.ToInt32(data, offset);
					    offset += 4;
					    
					    // mIsParryCritical;			// 反击是否暴击
					    target.mIsParryCritical = ( data[offset] == 1 );
					    offset += 1;
						
						attack.mRecords.Add(target);
					}
					
					// statebefore
					for(int j=0; j<attack.mStateInfoBeforeSkillNum; ++j)
					{						
						// Before-skill states follow all targets of this record, and after-skill
						// states follow them. A record with 2 targets and one state of each kind
						// takes 12 + 70 + 17 + 17 = 116 bytes.
						FightRecordStateInfo state = new FightRecordStateInfo();
						
						state.mTargetIndex = BitConverter.ToInt32(data, offset);
						offset += 4;
						state.mStateID = BitConverter.ToInt32(data, offset);
						offset += 4;
						// Status is one byte widened to int, so it ranges from 0 to 255.
						state.mStatus = data[offset];
						offset += 1;
						state.mDamage = BitConverter.ToInt32(data, offset);
						offset += 4;
						state.mCurLife = BitConverter.ToInt32(data, offset);
						offset += 4;
						
						attack.mStateInfoBeforeSkill.Add(state);
						
					}
					
					// stateafter
					for(int j=0; j<attack.mStateInfoNum; ++j)
					{						
						FightRecordStateInfo state = new FightRecordStateInfo();
						
						state.mTargetIndex = BitConverter.ToInt32(data, offset);
						offset += 4;
						state.mStateID = BitConverter.ToInt32(data, offset);
						offset += 4;
						state.mStatus = data[offset];
						offset += 1;
						state.mDamage = BitConverter.ToInt32(data, offset);
						offset += 4;
						state.mCurLife = BitConverter.ToInt32(data, offset);
						offset += 4;
						
						attack.mStateInfo.Add(state);
					}
					
					fr.mFightRecord.Add(attack);
				}
				
				mFightRecord.Add(fr);
			}
		}
	}	
	
	
	/// <summary>
	/// Parsed from 75 bytes: three 4-byte integers, then nine 4-byte role IDs, then nine 1-byte
	/// values each for locked, order and eye, read as whole arrays one after another rather than
	/// slot by slot.
	/// </summary>
	public class FormationInfo
	{
		/// <summary>
		/// Every array below and every read loop uses this size, so the byte layout depends on it.
		/// </summary>
		public const int ROLE_IN_FORMATION_SIZE = 9;
		public int mFormationID;   										// 阵型ID
		public int mFormationLevel;										// 阵型等级
		public int mAttackPriority;										// 攻击优先级
		public int[] mRoles;											// 阵型中角色- 按照阵型角色索引
		public bool[] mLocked;											// 阵型中角色锁定
		public int[] mOrder;											// 阵型中角色出手顺序
		public bool[] mEye;												// 阵型中远程眼睛
		public Dictionary<int, int> mRoleInFormation;					// 角色是否在阵型中
		
		public FormationInfo( byte[] data, ref int offset )
		{
			// mFormationID
			mFormationID = BitConverter.ToInt32( data, offset );
			offset += 4;
			
			// mFormationLevel;
			mFormationLevel = BitConverter.ToInt32( data, offset );
			offset += 4;
			
			// mAttackPriority;
			mAttackPriority = BitConverter.ToInt32( data, offset );
			offset += 4;
			
			mRoles = new int[ROLE_IN_FORMATION_SIZE];
			mLocked = new bool[ROLE_IN_FORMATION_SIZE];
			mOrder = new int[ROLE_IN_FORMATION_SIZE];	
			mEye = new bool[ROLE_IN_FORMATION_SIZE];
			mRoleInFormation = new Dictionary<int, int>();	
			
			// mRoles
			for( int i=0; i<ROLE_IN_FORMATION_SIZE; ++i )
			{
				mRoles[i] = BitConverter.ToInt32( data, offset );
				offset += 4;
				// A role ID of -1 marks an empty slot and stays out of the map. If one ID sits in
				// two slots, the later slot index wins. For example, slots 0 to 2 holding 5, -1, 7
				// add 5→0 and 7→2.
				if( mRoles[i] != -1 )
				{
					mRoleInFormation[mRoles[i]] = i;
				}
			}

			
			// mLocked;
			for( int i=0; i<ROLE_IN_FORMATION_SIZE; ++i )
			{
				// A locked or eye flag is true only for a byte equal to 1.
				mLocked[i] = ( data[offset] == 1 );
				offset += 1;
			}
			
			// mOrder;
			for( int i=0; i<ROLE_IN_FORMATION_SIZE; ++i )
			{
				mOrder[i] = data[offset];
				offset += 1;
			}
			
			// mEye;
			for( int i=0; i<ROLE_IN_FORMATION_SIZE; ++i )
			{
				mEye[i] = ( data[offset] == 1 );
				offset += 1;
			}
		}
	}
	
	// 不为空的阵型格子坐标 和角色信息Id	
	public class FormationRoleInfo
	{
		public int		mID;										// 角色Id
		public int		mIndex;										// 格子坐标
		
		/// <summary>
		/// Reads two 4-byte integers, 8 bytes in all.
		/// </summary>
		public FormationRoleInfo( byte[] data, ref int offset )		  // 构造函数
		{
			mID = BitConverter.ToInt32( data, offset );				// 角色Id
			offset += 4;
			
			mIndex = BitConverter.ToInt32( data, offset );			// 格子坐标
			offset += 4;
			
		}
	}
	
	// 阵型
	public class Formation
	{
		public int 					mCurFormationID;							// 当前阵型ID
		public int					mFormationRoleNum;							// 阵型角色数量
		public int 					mFormationNum;								// 阵型数量
		
		public List<FormationRoleInfo> mFormationRoles;							// 角色出战信息(指向属于自己的角色)
		public List<FormationInfo>	mFormations;								// 阵型信息
		/// <summary>
		/// Layout: a 4-byte current formation ID, a 2-byte role count and a 2-byte formation count,
		/// then 8-byte role entries and 75-byte formations. For example, 3 roles and 2 formations
		/// take 8 + 24 + 150 = 182 bytes. A negative 16-bit count skips its loop.
		/// </summary>
		public Formation( byte[] data, ref int offset )
		{
			// 当前阵型ID
			mCurFormationID = BitConverter.ToInt32( data, offset );
			offset += 4;
			
			// 阵型角色数量
 			mFormationRoleNum = BitConverter.ToInt16( data, offset );
			offset += 2;
			
			// 阵型数量
			mFormationNum = BitConverter.ToInt16( data, offset );
			offset += 2;
			
			mFormationRoles = new List<FormationRoleInfo>();
			mFormations = new List<FormationInfo>();
		
			// 角色出战信息
			for( int i=0; i<mFormationRoleNum; ++i )
			{
				// Passing offset by ref lets each nested constructor advance the shared position,
				// so the formations start where the last role entry ended.
				FormationRoleInfo wi = new FormationRoleInfo( data, ref offset );
				mFormationRoles.Add( wi );
			}
		

			// 阵型信息
			for( int i=0; i<mFormationNum; ++i )
			{
				FormationInfo fi = new FormationInfo( data, ref offset ) ;
				mFormations.Add( fi );
			}		
		}				
	}
}
