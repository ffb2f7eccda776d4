// Stand-in for the maker's Acme.Cloud.DataService (a key-value save store; can't be had): the store's interface.
namespace Acme.Cloud.DataService.Interfaces
{
	public interface IDataService
	{
		T GetObject<T>(string key);
		void SetObject<T>(string key, T value);
		string GetString(string key);
		void SetString(string key, string value);
		bool GetBool(string key);
		void SetBool(string key, bool value);
		int GetInt(string key, int defaultValue);
		void SetInt(string key, int value);
		bool HasKey(string key);
		void Delete(string key);
		void Save();
	}
}
