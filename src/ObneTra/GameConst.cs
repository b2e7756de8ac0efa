namespace ObneTra
{
    public class GameConst
    {
        /// <summary>
        /// Create-role result codes as OnCreateResult receives them: 0 failed, 1 created, 2 name
        /// taken, 3 name not allowed.
        /// </summary>
        public enum HandShakeCode
        {
            GEC_BASE = 0,
            GEC_SUCCESS = 1,
            NAME_REP = 2,
            NANE_IIIEGAL = 3,
        }
    }
}
