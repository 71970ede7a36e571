/*
 * Holds app-wide configuration in static fields that are loaded from local storage when the class
 * is first used, and refreshes that configuration from the server. SyncWebConfig sends device and
 * usage details along with the stored config flag. When the reply arrives it replaces and saves
 * the web config and marks sync as done. It then compares the locally stored category and city
 * flags with the flags in the web config, and fetches only the data sets whose flags differ. Small
 * string settings live in a key/value list that GetConfigValue reads and SetConfigValue updates
 * and persists. A stored flag is written only after its download succeeds.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;

public class ConfigHelper
{

	/// <summary>
	/// Local key/value settings behind GetConfigValue and SetConfigValue. Each storage key read
	/// here is the same key the data is later saved under, so a save is read back when the class is
	/// next initialised.
	/// </summary>
	static List<KeyValuePair> localConfig = Lanvafen.Http.StorageHelper.Read<List<KeyValuePair>>("localconfig");
	static Config webConfig = Lanvafen.Http.StorageHelper.Read<Config>("webconfig");
	/// <summary>
	/// Read with an explicit null default; FindGoods dereferences this field, so it needs a
	/// successful category download or an earlier save.
	/// </summary>
	static CategoryConfig categoryConfig = Lanvafen.Http.StorageHelper.Read<CategoryConfig>("categoryconfig", null);
	static List<City> citys = Lanvafen.Http.StorageHelper.Read<List<City>>("citys");
	/// <summary>
	/// Set true after the first config reply, whether or not that reply carried a config; nothing
	/// here resets it.
	/// </summary>
	static bool syncDone;

	public static Config WebConfig {
		get { return ConfigHelper.webConfig; }
	}

	public static List<City> Citys {
		get { return ConfigHelper.citys; }
	}

	public static bool SyncDone {
		get { return ConfigHelper.syncDone; }
	}

	public static CategoryConfig Category {
		get { return ConfigHelper.categoryConfig; }
	}

	public static void SyncWebConfig()
	{
		if (string.IsNullOrEmpty(webConfig.Flag)) {
			APIHelper.DoWaiting();
		}

		// UsageTime is stored as a string, so it is parsed as a float and truncated; for example
		// "125.7" is sent as 125.
		APIHelper.GetConfig(webConfig.Flag, Platform, Version, DeviceModel, DeviceId, (int)float.Parse(UsageTime), Application.unityVersion, Channel, (Config result, HTTPStatus status) => {
			// A null result keeps the previously stored config, so the category and city checks
			// below run against the old flags.
			if (result != null) {
				webConfig = result;
				StorageHelper.Save(webConfig, "webconfig");
			}

			syncDone = true;

			//同步CategoryConfig文件
			string categoryFlag = GetConfigValue("CategoryConfigFlag", string.Empty);

			if (string.IsNullOrEmpty(categoryFlag)) {
				APIHelper.DoWaiting();
			}

			// A differing flag triggers a download. The new flag is stored only inside the success
			// callback, so a failed download leaves the old flag in place and is retried on the
			// next sync.
			if (categoryFlag != webConfig.CategoryFlag) {
				APIHelper.GetCategoryConfig((CategoryConfig categoryResult, HTTPStatus categoryStatus) => {
					if (categoryResult != null) {
						categoryConfig = categoryResult;
						StorageHelper.Save(categoryConfig, "categoryconfig");
						SetConfigValue("CategoryConfigFlag", webConfig.CategoryFlag);
					}
				});
			}

			//同步城市文件
			string localCityFlag = GetConfigValue("CityFlag", string.Empty);

			if (string.IsNullOrEmpty(localCityFlag)) {
				APIHelper.DoWaiting();
			}

			if (localCityFlag != webConfig.CityFlag) {
				APIHelper.GetCitys((List<City> cityResult, HTTPStatus cityStatus) => {
					if (cityResult != null) {
						citys = cityResult;
						StorageHelper.Save(citys, "citys");
						SetConfigValue("CityFlag", webConfig.CityFlag);
					}
				});
			}
		});
	}

	//寻找商品
	public static GoodsItem FindGoods(string name)
	{
		// Matches by exact name and returns null when no default goods item has that name.
		return Category.DefaultGoods.Find(m => m.Name == name);
	}

	internal static string Version {
		get { return Application.version; }
	}

	internal static string DeviceModel {
		get {
			// Desktop machines report the processor and graphics device names joined by "|"
			// instead of deviceModel.
			switch (SystemInfo.deviceType) {
				case DeviceType.Desktop:
					return SystemInfo.processorType + "|" + SystemInfo.graphicsDeviceName;

				default:
					return SystemInfo.deviceModel;
			}
		}
	}

	internal static string DeviceId {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	internal static string Platform {
		get { return Application.platform.ToString(); }
	}

	internal static string UsageTime {
		get { return GetConfigValue("UsageTime", "0"); }
		set { SetConfigValue("UsageTime", value); }
	}

	internal static string Address {
		get { return GetConfigValue("Address", "http://127.0.0.1/"); }
		set { SetConfigValue("Address", value); }
	}

	internal static string Identifier { get; set; }

	internal static string Channel { get; set; }

	#region 保存本地的配置

	public static string GetConfigValue(string key, string defaultValue)
	{
		// Linear search; the first match wins, and SetConfigValue never adds a second entry for an
		// existing key.
		KeyValuePair pair = localConfig.Find(m => m.Key == key);

		if (pair != null) {
			return pair.Value;
		}

		return defaultValue;
	}

	public static void SetConfigValue(string key, string value)
	{
		KeyValuePair pair = localConfig.Find(m => m.Key == key);

		if (pair != null) {
			pair.Value = value;
		} else {
			localConfig.Add(new KeyValuePair(key, value));
		}

		// Every call rewrites the whole list to storage.
		StorageHelper.Save(localConfig, "localconfig");
	}

	#endregion
}
