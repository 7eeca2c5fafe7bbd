/*
 * Holds one HTTP request: its method, URL, a timeout defaulting to 10, optional form data and a
 * completion callback.
 */
using UnityEngine;
using System.Collections;

public class SafeHTTPRequest
{
	public SafeHTTPMethod method;
	public string url = string.Empty;
	public float timeout = 10f;
	public Hashtable postData = null;
	public Callback<SafeHTTPResult> callback = null;
}
