// Stand-in for the HeroCraft SDK: the data types its billing and social calls answer with.
namespace HeroCraftSDK.Extern.DataTypes
{
    public enum PurchaseStates
    {
        Success,
        Failed,
        Restored
    }

    public enum ErrorCodes
    {
        Success,
        NotLogined,
        Unavailable
    }

    public enum FriendListFilter
    {
        None
    }

    public enum SocialNetworks
    {
        Facebook
    }
}

// Purchases.cs imports this namespace; the stand-in throws nothing.
namespace HeroCraftSDK.Extern.DataTypes.Exceptions
{
    public class HCSDKException : System.Exception
    {
    }
}
