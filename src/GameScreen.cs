/// <summary>
/// A full-screen menu panel driven by FlowManager: served when pushed on top, unserved when
/// covered, and told about the back key and the app coming back to the foreground.
/// </summary>
public interface GameScreen
{
	void userPressedEscape();
	void appEnteredForeground();
	void servePanel();
	void unservePanel();
}
