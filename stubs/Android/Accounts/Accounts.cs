// Stand-in of Android.Accounts: the accounts signed in on the phone (none unless a test adds some).
using System.Collections.Generic;
using System.Linq;

namespace Android.Accounts
{
    public class Account : Java.Lang.Object
    {
        public Account(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public string Type { get; }

        public override string ToString() => "Account {name=" + Name + ", type=" + Type + "}";
    }

    public class AccountManager : Java.Lang.Object
    {
        static readonly AccountManager instance = new AccountManager();

        AccountManager() { }

        /// <summary>The phone's accounts; tests may add some (e.g. an e-mail account).</summary>
        public static List<Account> DeviceAccounts { get; } = new List<Account>();

        public static AccountManager Get(Android.Content.Context context) => instance;

        public Account[] GetAccounts()
        {
            lock (DeviceAccounts)
                return DeviceAccounts.ToArray();
        }

        public Account[] GetAccountsByType(string type)
        {
            lock (DeviceAccounts)
                return DeviceAccounts.Where(a => a.Type == type).ToArray();
        }
    }
}
