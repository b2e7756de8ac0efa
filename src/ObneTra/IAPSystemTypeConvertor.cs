/*
 * Chooses the in-app purchase system for a login account type. Every listed account type has a
 * matching system, and anything else gives IAPST_Unknown.
 */
using Json;

namespace ObneTra
{
    public class IAPSystemTypeConvertor
    {
        public IAPSystemTypeConvertor()
        {
        }
        public static IAPSystemType convertFromAccountType(AccountType accountType)
        {
            switch (accountType)
            {
                case AccountType.AT_91:
                    return IAPSystemType.IAPST_91;
                // AT_Internal and AT_LeYouAppStore both map to IAPST_AppStore, so the mapping
                // cannot be reversed to a single account type.
                case AccountType.AT_Internal:
                    return IAPSystemType.IAPST_AppStore;
                case AccountType.AT_D:
                    return IAPSystemType.IAPST_DAndroid;
                case AccountType.AT_UCAndroid:
                    return IAPSystemType.IAPST_UCAndroid;
                case AccountType.AT_UCIOS:
                    return IAPSystemType.IAPST_UCIOS;
                case AccountType.AT_LeYou:
                    return IAPSystemType.IAPST_LeYou;
                case AccountType.AT_LeYouAppStore:
                    return IAPSystemType.IAPST_AppStore;
                case AccountType.AT_Souqu:
                    return IAPSystemType.IAPST_Souqu;
                // AT_Unknown and any enum value not listed here reach this branch.
                default:
                    return IAPSystemType.IAPST_Unknown;
            }
        }
    }
}
