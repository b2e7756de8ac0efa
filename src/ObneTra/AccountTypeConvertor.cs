/*
 * Maps account-type name strings to AccountType values and back. convertFromName needs an exact,
 * case-sensitive match and returns AT_Unknown for anything else. convertToName returns the enum
 * member's own name, so every name matched below round-trips unchanged.
 */
using Json;

namespace ObneTra
{
    public class AccountTypeConvertor
    {
        public AccountTypeConvertor()
        {
        }
        /// <summary>
        /// A null or unmatched name, such as "at_91", falls through to the default case; it does
        /// not throw.
        /// </summary>
        public static AccountType convertFromName(string name)
        {
            switch (name)
            {
                case "AT_91":
                    return AccountType.AT_91;
                case "AT_Internal":
                    return AccountType.AT_Internal;
                case "AT_D":
                    return AccountType.AT_D;
                case "AT_UCAndroid":
                    return AccountType.AT_UCAndroid;
                case "AT_UCIOS":
                    return AccountType.AT_UCIOS;
                case "AT_LeYou":
                    return AccountType.AT_LeYou;
                case "AT_LeYouAppStore":
                    return AccountType.AT_LeYouAppStore;
                case "AT_Souqu":
                    return AccountType.AT_Souqu;
                default:
                    return AccountType.AT_Unknown;
            }
        }
        /// <summary>
        /// Enum.ToString gives the member name, such as "AT_D", which convertFromName maps back to
        /// the same value.
        /// </summary>
        public static string convertToName(AccountType accountType)
        {
            return accountType.ToString();
        }
    }
}
