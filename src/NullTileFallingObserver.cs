/// <summary>
/// No-op falling observer, used as every tile's default.
/// </summary>
public class NullTileFallingObserver : ITileFallingObserver {
	public NullTileFallingObserver() {
	}
	
	public void updateFalling()
	{
    }
}
