using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_AttackArenaPlayer.
    /// </summary>
    public class ArenaAttackResult
    {
        public FightResult mFightResult;
        /// <summary>
        /// Layout: mFightResult:<FightResult>.
        /// </summary>
        public ArenaAttackResult(byte[] data, ref int offset)
        {
            this.mFightResult = new FightResult(data, ref offset);
        }
    }
}
