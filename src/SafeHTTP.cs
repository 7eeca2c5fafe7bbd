/*
 * Runs HTTP GET and POST requests as coroutines on a shared component and passes each outcome to a
 * callback. The request overloads fill a SafeHTTPRequest and hand it to request(SafeHTTPRequest).
 * That method starts SpawnRequest, or queues the request when too many are active or the object is
 * inactive. Each finished or failed request calls CheckRequestQ, as does OnEnable, which feeds one
 * queued request back through request. Static helpers build form bodies, query strings and a
 * salted, rotated SHA-1 signature from a Hashtable, and instance finds or creates the shared
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;

[AddComponentMenu("Rallafen/SafeHTTP")]
public class SafeHTTP : MonoBehaviour
{
	private const string GAMEOBJECT_NAME = "SafeHTTP";
	private static SafeHTTP _instance;
	private static bool _wasWarned;
	private static bool _verbose = false;
	/// <summary>
	/// When true, instance also marks a newly created object to survive scene loads.
	/// </summary>
	private static bool _autoPreserveInstance = true;
	
	public int maxConcurrent = 1;
	public ThreadPriority defaultThreadPriority = ThreadPriority.BelowNormal;
	
	/// <summary>
	/// Holds requests from the moment their WWW is created until their result is built; only its
	/// count is read, to throttle new requests.
	/// </summary>
	private List<SafeHTTPRequest> _activeRequests = new List<SafeHTTPRequest>();
	private Queue<SafeHTTPRequest> _requestQ = new Queue<SafeHTTPRequest>();
	
	public void request(SafeHTTPMethod method, string url, Callback<SafeHTTPResult> callback)
	{
		SafeHTTPRequest request;
		
		request = new SafeHTTPRequest();
		request.method = method;
		request.url = url;
		request.callback = callback;
		
		this.request(request);
	}
	
	
	public void request(SafeHTTPMethod method, string url, Hashtable postData, Callback<SafeHTTPResult> callback)
	{
		SafeHTTPRequest request;
		
		request = new SafeHTTPRequest();
		request.method = method;
		request.url = url;
		request.callback = callback;
		request.postData = postData;
		
		this.request(request);
	}
	
	
	public void request(SafeHTTPMethod method, string url, float timeout, Callback<SafeHTTPResult> callback)
	{
		SafeHTTPRequest request;
		
		request = new SafeHTTPRequest();
		request.method = method;
		request.url = url;
		request.callback = callback;
		request.timeout = timeout;
		
		this.request(request);
	}
	
	
	public void request(SafeHTTPMethod method, string url, Hashtable postData, float timeout, Callback<SafeHTTPResult> callback)
	{
		SafeHTTPRequest request;
		
		request = new SafeHTTPRequest();
		request.method = method;
		request.url = url;
		request.callback = callback;
		request.timeout = timeout;
		request.postData = postData;
		
		this.request(request);
	}
	
	
	public void request(SafeHTTPRequest request)
	{
		// Queues only once the active count is above maxConcurrent: with maxConcurrent 1, a second
		// request still starts while one runs, and a third is queued.
		bool tooManyActiveRequests = this._activeRequests.Count > maxConcurrent;
		
		// An inactive object cannot run coroutines, so requests wait until OnEnable drains the
		// queue.
		if (tooManyActiveRequests || !this.gameObject.activeInHierarchy)
		{
			this._requestQ.Enqueue(request);
		}
		else
		{
			this.StartCoroutine("SpawnRequest", request);
		}
	}
	
	
	/// <summary>
	/// Runs one request to the end: it creates the WWW, polls until done or timed out, builds a
	/// SafeHTTPResult, disposes the WWW, calls back and then starts the next queued request.
	/// </summary>
	IEnumerator SpawnRequest(SafeHTTPRequest requestObj)
	{
		WWW www = null;
		float stopWaitingAt;
		
		switch (requestObj.method) {
			case SafeHTTPMethod.GET:
				www = new WWW(requestObj.url);
			break;
			
			case SafeHTTPMethod.POST:
				// POST sends postData as form fields built by WWWFormFromHashtable.
				www = new WWW(requestObj.url, WWWFormFromHashtable(requestObj.postData));
			break;
				
			case SafeHTTPMethod.OPTIONS:
				Log("Could not complete request: 'OPTIONS' method not yet implemented.");
			break;
				
			case SafeHTTPMethod.DELETE:
				Log("Could not complete request: 'DELETE' method not yet implemented.");
			break;
			
			case SafeHTTPMethod.PUT:
				Log("Could not complete request: 'PUT' method not yet implemented.");
			break;
			
			default:
				Log("Unknown method!");
			break;
		}
		
		// Only GET and POST create a WWW; any other method fails at once through the callback.
		if (www == null)
		{
			SafeHTTPResult failed = new SafeHTTPResult();
			failed.error = "method not implemented: " + requestObj.method;
			
			if (requestObj.callback != null)
			{
				requestObj.callback(failed);
			}
			
			// Failed methods still drain the queue, so waiting requests keep moving.
			this.CheckRequestQ();
			yield break;
		}
		
		www.threadPriority = this.defaultThreadPriority;
		
		this._activeRequests.Add(requestObj);
		
		// The timeout is in seconds of scaled game time, because it is compared with Time.time.
		stopWaitingAt = Time.time + requestObj.timeout;
		
		// Polls once per second, so a 10 second timeout can end up to a second late, and a fast
		// reply is noticed only at the next poll.
		while (!www.isDone && stopWaitingAt > Time.time) {
			yield return new WaitForSeconds(1.0f);
		}
		
		SafeHTTPResult result = new SafeHTTPResult();
		
		// Response fields are filled only on success; a failed result carries the error, a timed-out
		// one null text and error.
		result.error = www.error;
		if (www.isDone && (www.error == null || www.error.Length <= 0))
		{
			result.headers = www.responseHeaders;
			result.text = www.text;
			result.bytes = www.bytes;
			result.url = www.url;
			
			if (www.texture != null)
			{
				result.texture = www.texture;
			}
		}
		
		// True only when the wait loop ended because the time ran out before the WWW finished.
		result.timeout = www.isDone == false;
		
		// Removed before the callback, so a request issued from inside the callback sees the freed
		// slot.
		this._activeRequests.Remove(requestObj);
		
		www.Dispose();
		
		if (requestObj.callback != null)
		{
			requestObj.callback(result);
		}
		
		// Starts at most one queued request per completion.
		this.CheckRequestQ();
		
		yield return true;
	}
	
	
	void OnEnable()
	{
		this.CheckRequestQ();
	}
	
	
	/// <summary>
	/// A dequeued request goes back through request, so if the limit is still exceeded it returns
	/// to the back of the queue.
	/// </summary>
	void CheckRequestQ()
	{
		if (this._requestQ.Count > 0)
		{
			SafeHTTPRequest next = this._requestQ.Dequeue();
			this.request(next);
		}
	}
	
	
	#region #### Public ####
	
	#region #### Misc ####
	
	/// <summary>
	/// Keys and values are added as text via ToString, in the Hashtable's enumeration order.
	/// </summary>
	public static WWWForm WWWFormFromHashtable(Hashtable hashtable)
	{
		WWWForm form = new WWWForm();
		
		foreach(DictionaryEntry entry in hashtable) {
			form.AddField(entry.Key.ToString(), entry.Value.ToString());
		}
		
		return form;
	}
	
	
	/// <summary>
	/// Keys and values are cast to string, and only the values are URL-escaped; {a: "1", b: "2"}
	/// gives "a=1&amp;b=2", in Hashtable order. The trailing "&amp;" is cut by dropping the last
	/// character, so the table needs at least one entry.
	/// </summary>
	public static string QueryFromHashtable(Hashtable hashtable)
	{
		string query = string.Empty;
		
		foreach(DictionaryEntry entry in hashtable)
		{
			query += (string)entry.Key + "=" + WWW.EscapeURL((string)entry.Value) + "&";
		}
		
		return query.Remove(query.Length - 1, 1);
	}
	
	#endregion
	
	
	#region #### Crypto ####
	
	/// <summary>
	/// Each entry adds the key's length (not the key itself), the value text and the salt; key
	/// "udid" with value "abc" adds "4abc" followed by the salt. The whole string is then wrapped
	/// in the salt, SHA-1 hashed as ASCII and written as 40 lowercase hex digits.
	/// </summary>
	public static string GenerateHash(Hashtable hashtable, string hashSalt, int hashOffset)
	{
		string signature = string.Empty;
		byte[] signatureBytes;
		SHA1 sha;
		byte[] hashBytes;
		string hash, offsetHash;
		
		foreach(DictionaryEntry entry in hashtable) {
			signature += entry.Key.ToString().Length + entry.Value.ToString() + hashSalt;
		}
		
		signature = hashSalt + signature + hashSalt;
		
		signatureBytes = System.Text.Encoding.ASCII.GetBytes(signature);
		sha = new SHA1CryptoServiceProvider();
		hashBytes = sha.ComputeHash(signatureBytes);
		hash = System.BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLowerInvariant();
		// Rotates the hex string left by hashOffset characters: with 13, characters 13 to 39 come
		// first, then 0 to 12. hashOffset must lie between 0 and 40.
		offsetHash = hash.Substring(hashOffset) + hash.Substring(0, hashOffset);
		
		if (_verbose == true)
		{
			Debug.Log("GenerateHash: hashOffset = " + hashOffset);
			Debug.Log("GenerateHash: hash = " + hash);
			Debug.Log("GenerateHash: offsetHash = " + offsetHash);
		}
		
		return offsetHash;
	}
	#endregion
	
	#endregion
	
	
	#region #### Static/Properties ####
	
	/// <summary>
	/// Looks for an existing component first and otherwise creates a named object that is kept
	/// across scene loads.
	/// </summary>
	public static SafeHTTP instance
	{
		get {
			if (!_instance)
			{
				_instance = FindInstance();
			}
			
			if (!_instance)
			{
				if (_verbose == true)
				{
					Debug.Log("Unable to locate a 'SafeHTTP'; instantiating a new one!");
				}
				
				GameObject go = new GameObject();
				_instance = go.AddComponent<SafeHTTP>();
				DontDestroyOnLoad(go);
				go.name = GAMEOBJECT_NAME;
				
				if (_autoPreserveInstance == true)
				{
					DontDestroyOnLoad(go);
				}
			}
			
			return _instance;
		}
	}
	
	
	/// <summary>
	/// Searches by type, then by object name; the missing-instance note is recorded at most once
	/// per run and printed only when verbose.
	/// </summary>
	private static SafeHTTP FindInstance() {
		SafeHTTP instance = FindObjectOfType(typeof(SafeHTTP)) as SafeHTTP;
		
		if (!instance) {
			GameObject go = GameObject.Find(GAMEOBJECT_NAME);
			
			if (go != null) {
				instance = go.GetComponent<SafeHTTP>();
			}
		}
		
		if (!instance && !_wasWarned) {
			if (_verbose == true) {
				Debug.Log("Unable to locate a 'SafeHTTP' in the scene!");
			}
			_wasWarned = true;
		}
		
		return instance;
	}
	
	
	static void Log(string text)
	{
		Debug.Log("SafeHTTP: " + text);
	}
	#endregion
	
}
