/// <summary>
/// Called every frame while its tile falls.
/// </summary>
public interface ITileFallingObserver
{
	void updateFalling();
}
