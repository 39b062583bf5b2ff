// Stand-in for the AppsFlyer install-attribution plug-in: a service that can't be reached here. Each call
// is recorded in Calls and printed; nothing is sent.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static List<string> Calls = new List<string>();

    static void Record(string call)
    {
        Calls.Add(call);
        Console.WriteLine("[attribution] " + call);
    }

    public static void setCustomerUserID(string id) { Record("setCustomerUserID " + id); }
    public static void setIsDebug(bool shouldEnable) { Record("setIsDebug " + shouldEnable); }
    public static void setAppID(string appleAppId) { Record("setAppID " + appleAppId); }
    public static void init(string devKey) { Record("init " + devKey); }
}
