/// <summary>
/// HTTP verb of a SafeHTTP request.
/// </summary>
public enum SafeHTTPMethod
{
	GET,
	POST,
	PUT,
	DELETE,
	OPTIONS
}
