using System.Collections.Generic;
using System.Linq;
using IxdaLix.Services.Models;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace IxdaLix.Services
{
    /// <summary>
    /// Keeps the accounts on the phone in its secure storage, as one JSON list per service id. An
    /// account saved again under the same user name replaces the stored one.
    /// </summary>
    public class AccountStore : IAccountStore
    {
        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            return Read(serviceId);
        }

        public void Save(Account account, string serviceId)
        {
            var accounts = Read(serviceId);
            accounts.RemoveAll(stored => stored.Username == account.Username);
            accounts.Add(account);
            Write(serviceId, accounts);
        }

        public void Delete(Account account, string serviceId)
        {
            var accounts = Read(serviceId);
            accounts.RemoveAll(stored => stored.Username == account.Username);
            Write(serviceId, accounts);
        }

        private static string Key(string serviceId) => $"accounts_{serviceId}";

        private static List<Account> Read(string serviceId)
        {
            var json = SecureStorage.Default.GetAsync(Key(serviceId)).GetAwaiter().GetResult();
            return string.IsNullOrEmpty(json) ? new List<Account>() : JsonConvert.DeserializeObject<List<Account>>(json);
        }

        private static void Write(string serviceId, List<Account> accounts)
        {
            if (accounts.Any())
                SecureStorage.Default.SetAsync(Key(serviceId), JsonConvert.SerializeObject(accounts)).GetAwaiter().GetResult();
            else
                SecureStorage.Default.Remove(Key(serviceId));
        }
    }
}
