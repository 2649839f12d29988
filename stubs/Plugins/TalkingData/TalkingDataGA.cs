// Stands in for the TalkingData game-analytics SDK: keeps its state here and sends nothing.
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static bool InitOk { get; private set; }

    /// <summary>
    /// appId and channelId are ignored here, while the real SDK uses them to identify the app and
    /// channel; the call only sets InitOk.
    /// </summary>
    public static void OnStart(string appId, string channelId)
    {
        InitOk = true;
    }

    public static void OnEnd()
    {
        InitOk = false;
    }

    public static void OnEvent(string actionId) { }

    public static void OnEvent(string actionId, Dictionary<string, string> parameters) { }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
}

public class TDGAAccount
{
    private string m_AccountId;
    private string m_AccountName;
    private int m_Level;

    private TDGAAccount(string accountId)
    {
        m_AccountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        return new TDGAAccount(accountId);
    }

    public void SetAccountName(string accountName)
    {
        m_AccountName = accountName;
    }

    public void SetLevel(int level)
    {
        m_Level = level;
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }

    public static void OnUse(string item, int itemNumber) { }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }

    public static void OnChargeSuccess(string orderId) { }
}
