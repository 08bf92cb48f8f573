// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount); compiled into the game
// assembly because it uses AccountType from src/. Remembers what it was told.
// Stand-in only: TalkingDataGA.IsStarted, Events, Reset; TDGAAccount.Current and the
// read-only properties of an account.
using System.Collections.Generic;

public static class TalkingDataGA {
    public static bool IsStarted;
    public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events =
        new List<KeyValuePair<string, Dictionary<string, object>>>();

    public static void OnStart(string appId, string channelId) { IsStarted = true; }

    public static void OnEnd() { IsStarted = false; }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters) {
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(actionId, parameters));
    }

    // Stand-in only: forgets everything (tests call it between tests).
    public static void Reset() {
        IsStarted = false;
        Events.Clear();
        TDGAAccount.Current = null;
    }
}

public class TDGAAccount {
    public static TDGAAccount Current { get; internal set; }
    public string AccountId { get; private set; }
    public AccountType Type { get; private set; }
    public string GameServer { get; private set; }
    public int Level { get; private set; }
    public string AccountName { get; private set; }

    public static TDGAAccount SetAccount(string accountId) {
        return Current = new TDGAAccount { AccountId = accountId };
    }

    public void SetAccountType(AccountType type) { Type = type; }
    public void SetGameServer(string gameServer) { GameServer = gameServer; }
    public void SetLevel(int level) { Level = level; }
    public void SetAccountName(string accountName) { AccountName = accountName; }
}
