using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Effect bundles of the fight skills, for preloading a dungeon's fights: per skill its attack
    /// and hit effects, and the effects of the states it puts on. Skills with no entry need none.
    /// </summary>
    public class FightEffectMag
    {
        private static FightEffectMag m_self = null;
        public static FightEffectMag Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new FightEffectMag();
                }
                return m_self;
            }
        }

        public Dictionary<int, EffectInfo> mSkillEffects = new Dictionary<int, EffectInfo>();
        public Dictionary<int, List<string>> mStateEffects = new Dictionary<int, List<string>>();

        public IEnumerable<string> InitSkill(int skillID, RoleJob job)
        {
            return InitSkill(skillID, (int)job);
        }

        public IEnumerable<string> InitSkill(int skillID, int job)
        {
            List<string> urls = new List<string>();
            if (mSkillEffects.ContainsKey(skillID))
            {
                EffectInfo info = mSkillEffects[skillID];
                if (!string.IsNullOrEmpty(info.m_strAEffect))
                {
                    urls.Add(info.m_strAEffect);
                }
                if (!string.IsNullOrEmpty(info.m_strDEffect))
                {
                    urls.Add(info.m_strDEffect);
                }
            }
            return urls;
        }

        /// <summary>
        /// Null when the skill puts on no state.
        /// </summary>
        public List<string> InitState(int skillID)
        {
            return mStateEffects.ContainsKey(skillID) ? mStateEffects[skillID] : null;
        }
    }
}
