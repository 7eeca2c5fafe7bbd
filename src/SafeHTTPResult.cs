/*
 * Carries one HTTP response: its headers, the body in several forms, the URL, and an error string
 * and timeout flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class SafeHTTPResult
{
	public Dictionary<string,string> headers;
	public string text;
	public byte[] bytes;
	public AssetBundle assetBundle;
	public Texture2D texture;
	public string url;
	public string error;
	public bool timeout;
}
