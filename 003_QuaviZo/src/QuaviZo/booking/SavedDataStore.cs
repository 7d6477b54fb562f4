using System;
using System.Threading.Tasks;
using Google.Apis.Json;
using Google.Apis.Util.Store;

namespace QuaviZo.booking
{
    /// <summary>
    /// Google token store over one StoredResponse (the booking configuration's refresh token, bookingSystem1.cs):
    /// the authorization broker reads the token from it and writes the refreshed token back into it.
    /// </summary>
    public class SavedDataStore : IDataStore
    {
        StoredResponse stored;

        public SavedDataStore(StoredResponse stored)
        {
            this.stored = stored ?? new StoredResponse();
        }

        public Task StoreAsync<T>(string key, T value)
        {
            stored = NewtonsoftJsonSerializer.Instance.Deserialize<StoredResponse>(NewtonsoftJsonSerializer.Instance.Serialize(value));
            return Task.FromResult(0);
        }

        public Task DeleteAsync<T>(string key)
        {
            stored = new StoredResponse();
            return Task.FromResult(0);
        }

        /// <summary>The stored token, or default(T) when it holds no refresh token.</summary>
        public Task<T> GetAsync<T>(string key)
        {
            if (string.IsNullOrEmpty(stored.refresh_token)) return Task.FromResult(default(T));
            return Task.FromResult(NewtonsoftJsonSerializer.Instance.Deserialize<T>(NewtonsoftJsonSerializer.Instance.Serialize(stored)));
        }

        public Task ClearAsync()
        {
            stored = new StoredResponse();
            return Task.FromResult(0);
        }
    }
}
