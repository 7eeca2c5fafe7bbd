/*
 * Keeps a property-list configuration that ships as a resource and is refreshed from a server. On
 * the first run for a given build name, it copies the bundled XML to persistent storage and
 * requests a download. On every Awake it downloads again if the last successful download is older
 * than the days setting, then parses whichever copy exists into Properties under identifier.
 * Downloads that fail or are not valid XML leave the stored file alone, and every read broadcasts
 * FinishedLoad.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;

public class RemoteConfig : MonoBehaviour
{
    static string decoratedId;//Upgraded on initialize

    public string identifier = "config";
    public string localPath = "config.plist";
    public float days = 1;//days between updates

    public float delayRequestSeconds = 10f;

    private Dictionary<string, Properties> _data = new Dictionary<string, Properties>();

    public static Properties config
    {
        get
        {
            // This is Unity's overloaded bool test, so a destroyed instance also counts as
            // missing, and callers then get an empty Properties that is not stored.
            if (!instance)
            {
                Debug.LogWarning("Warning: Attempting to access properties from nonexistant config!");
                return new Properties();
            }
            return instance.Get(instance.identifier);
        }
    }

	public string version
	{
		get
		{
			Properties content = Get(identifier);
			if (content == null) return "nc"; // NoConfig
			// Returns "nv" when the loaded config has no config-version key, for example before
			// any config has been parsed.
			if (!content.ContainsKey("config-version")) return "nv"; // NoVersion
			return content.GetString("config-version");
		}
	}

    public Properties Get(string ident)
    {
        if (_data.ContainsKey(ident) && _data[ident] != null) return _data[ident];
        else
        {
            Debug.LogWarning("Couldn't load " + ident);
            return new Properties();
        }
    }

    private string ourPath = "Config/config";

    public string resourcePath = "Config/config";


    public void initialize()
    {
        decoratedId = identifier;

        //Upgrade our internal paths in accordance with the config we're loading
        this.resourcePath = this.ourPath;
        // The file name follows identifier, so identifier "config" is cached at
        // persistentDataPath/config.plist.
        this.localPath = decoratedId + ".plist";

        // The flag key includes the build name, so each new build reseeds the cache from the
        // bundled resource once, overwriting any downloaded copy, before fetching.
        if (!PlayerPrefs.HasKey(newConfigKey))
        {
            string resource = getLocalXml();
            Encoding utf8_no_bom = new UTF8Encoding(false);
            if (isValidXML(resource))
            {
                // The file is written only when the resource passes isValidXML, so a missing
                // resource (an empty string) leaves any cached file as it is.
                File.WriteAllText(dataPath, resource, utf8_no_bom); //Crude clobber / "caching"
            }

            DownloadNewConfig();
            // The flag is set as soon as the request starts, not when it succeeds. A failed first
            // download is therefore not retried by this branch, though CheckForNewConfig still
            // retries while the ping time is stale.
            PlayerPrefs.SetString(newConfigKey, "complete");
        }

        CheckForNewConfig();
    }

    private string newConfigKey { get { return "newRemoteConfig" + remoteConfigBaseName; } }

    private void logVersionAnalytics()
    {
        if (AnalyticsManager.instance)
        {
            AnalyticsManager.category1 = "operational";
            AnalyticsManager.category2 = "config";
            AnalyticsManager.category3 = "versions";
            AnalyticsManager.instance.logEvent(remoteConfigBaseName + "-" + version);
        }
    }

    private static RemoteConfig _instance = null;

    void Awake()
    {
        _instance = this;
        initialize();
    }

    public void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void CheckForNewConfig()
    {
        // A download already started by the first-run branch is not repeated, because
        // DownloadNewConfig ignores calls while one is pending. ReadConfig runs at once on the
        // current file and again when the download completes.
        if (pingExpired() && Device.isInternetCapable())
            DownloadNewConfig();
        ReadConfig();
    }

    private bool pingExpired()
    {
        // The stored string is RFC1123 text written by resetPingTime, or 2000-01-01 when none
        // exists, which makes the first check expire.
        DateTime lastUpdate = System.DateTime.Parse(lastPingAt(), System.Globalization.CultureInfo.InvariantCulture);
        DateTime now = System.DateTime.Now;
        return now >= lastUpdate.AddHours(days * 24);
    }

    private string lastPingAt()
    {
        if (PlayerPrefs.HasKey(lastPromptKey()))
            return PlayerPrefs.GetString(lastPromptKey());

        return "2000-01-01";
    }

    private void resetPingTime()
    {
        PlayerPrefs.SetString(lastPromptKey(), nowAsString);
        PlayerPrefs.Save();
    }

    private string lastPromptKey()
    {
        return "remoteconfig_lastping";
    }

    private string nowAsString
    {
        get { return DateTime.UtcNow.ToString("r"); }
    }

    public string remoteConfigBaseName
    {
        get 
        {
            string iosBundleVersion = iOSBundleHelper.GetBundleVersion();
            // The build name selects both the remote file and the first-run flag, and the editor
            // and debug builds share the name development.
            if (iosBundleVersion == "in-editor-no-version" || Development.DEBUG)
            {
                return "development";
            }
            return iosBundleVersion;
        }
    }

    public string remoteConfigFilename
    {
        get { return "config" + "." + remoteConfigBaseName + ".plist"; }
    }

    public string url
    {
        get
        {
            string uri = AppSettings.Instance.ApiHostUrl + remoteConfigFilename;
			if (bakeInfoIntoQuery)
			{
				// Adds the device identifiers, the build version and a random number from 100000
				// to 999998 to the query, so each request URL differs.
				uri = uri + "?udid=" + UniqueDeviceIdentifier.instance.deviceIdentifier + "&ugdid=" + UniqueDeviceIdentifier.instance.globalDeviceIdentifier + "&version=" + iOSBundleHelper.GetBundleVersion() + "&rand=" + UnityEngine.Random.Range(100000, 999999).ToString();
			}
            return uri;
        }
    }

	public bool bakeInfoIntoQuery = true;

    private bool isDownloading = false;

    public void DownloadNewConfig()
    {
        if (!isDownloading)
        {
            // The flag is set before the request and cleared in OnConfigLoaded, so overlapping
            // calls are dropped until the callback runs.
            isDownloading = true;

            Debug.Log("**********Starting download of " + localPath + " from " + url + "..." + SafeHTTP.instance);
            SafeHTTP.instance.request(SafeHTTPMethod.GET, url, 10f, OnConfigLoaded);
        }
    }

    private string dataPath
    {
        get { return Application.persistentDataPath + "/" + localPath; }
    }

    private void OnConfigLoaded(SafeHTTPResult result)
    {
        isDownloading = false;

        bool configWasNew = false;

        if (result.timeout == false && result.error == null)
        {
            // Only text that starts with <?xml and parses as XML replaces the cached file and
            // resets the ping time.
            if (isValidXML(result.text))
            {
                Encoding utf8_no_bom = new UTF8Encoding(false);
                File.WriteAllText(dataPath, result.text, utf8_no_bom);
                resetPingTime();

                configWasNew = true;
            }
            else
            {
                AnalyticsManager.category1 = "errors";
                AnalyticsManager.category2 = "remoteconfig";
                AnalyticsManager.instance.logEvent("InvalidConfig");
                Debug.LogWarning("The remote config downloaded is INVALID! Discarding.");
            }
        }
        else
        {
            AnalyticsManager.category1 = "errors";
            AnalyticsManager.category2 = "remoteconfig";
            AnalyticsManager.instance.logEvent(result.error);
            Debug.LogWarning("Couldn't load remote config: " + result.error);
        }

        // Reads whichever file is current even after a failure, so listeners get FinishedLoad
        // either way.
        ReadConfig();

        if (configWasNew)
        {
            // Broadcast a message saying the latest version got downloaded
            Messenger.Broadcast("RemoteConfig.LatestVersionDownloaded", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }


    private string getLocalXml()
    {
        object resource = Resources.Load(resourcePath, typeof(TextAsset));

        if (resource != null)
        {
            return resource.ToString();
        }

        return string.Empty;
    }


    public string fullConfigXml
    {
        get
        {
            // A downloaded or seeded cache file takes priority; otherwise the bundled resource is
            // used, or an empty string if there is none.
            return File.Exists(dataPath) ? File.ReadAllText(dataPath) : getLocalXml();
        }
    }

    public void ReadConfig()
    {
        string xml = fullConfigXml;
        Properties result = null;

        // Empty text leaves result null, which keeps the old data and logs an error. Invalid
        // non-empty text still yields an empty Properties from ParseConfig, which then replaces
        // the old data.
        if (xml.Length > 0)
        {
            result = ParseConfig(xml);
        }

        if (result != null)
        {
            _data[identifier] = result;
        }
        else
        {
            Debug.LogError("Failed to load file " + localPath + " from remote or local source!");
        }

        logVersionAnalytics();

        Messenger<Component>.Broadcast("FinishedLoad", this, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private Properties ParseConfig(string xml)
    {
        Properties parsed = new Properties();
        if (isValidXML(xml))
        {
            // Only a plist whose root is a dictionary is kept; any other root leaves the result
            // empty.
            object obj = PlistCS.Plist.readPlistSource(xml);
            if (obj is IDictionary)
            {
                parsed = new Properties((IDictionary)obj);
            }
        }
        else
        {
            Debug.LogWarning("Config is invalid XML");
        }
        return parsed;
    }

    private static bool isXMLEmbeddedInHTML(string xml)
    {
        if (xml == null) return false;
        string trimmed = xml.Trim();

        // The trimmed text must start with <?xml and end with >. Text shorter than five characters
        // throws here, and isValidXML catches that as invalid.
        if (trimmed.Substring(0, 5) == "<?xml" && trimmed.Substring(trimmed.Length - 1) == ">")
            return true;
        return false;
    }

    public static bool isValidXML(string xml)
    {
        try
        {
            if (!isXMLEmbeddedInHTML(xml)) return false;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static RemoteConfig instance
    {
        get { return _instance; }
    }
}
