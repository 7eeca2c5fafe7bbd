/*
 * Fills a scroll list with three summary cells: games played, high score and average. The list is
 * cleared first. Each cell then comes from the screen's instantiateItem with the prefab given to
 * the constructor, and the screen supplies the icon textures. The high score is also copied into
 * SpectrumGlobalRules.
 */
using UnityEngine;

public class StatsScrollViewBuilder
{
	private GameObject _cellPrefab;
	private PlayerStatsScreen _statsScreen;

	public StatsScrollViewBuilder(GameObject cellPrefab, PlayerStatsScreen statsScreen)
	{
		_cellPrefab = cellPrefab;
		_statsScreen = statsScreen;
	}
	
	private void addTextCellToScrollList(UIScrollList list, string text, string number, Texture2D tex) {
		GameObject obj = _statsScreen.instantiateItem(_cellPrefab);
		// The StatsTableCell may sit on a child object, while UIListItemContainer must be on the
		// prefab root.
		StatsTableCell cell = obj.GetComponentInChildren<StatsTableCell>();
		
		UIListItemContainer container = obj.GetComponent<UIListItemContainer>();
		cell.text.Text = number;
		cell.label.Text = text;
		cell.icon.renderer.material.mainTexture = tex;
		list.AddItem(container);
	}
	
	public void populateScrollListWithStats(UIScrollList list, PlayerStatistics stats)
	{
		// Emptying the list first stops repeated calls, such as page toggles, from stacking cells.
		list.ClearList(true);
		
		// Set up score cells
		int highScore = 0;
		int totalScore = 0;
		if (stats._scores.Count > 0) {
			// Takes the last entry as the high score, which is the maximum only if _scores is kept
			// in ascending order. For example, [120, 450, 900] gives 900.
			highScore = stats._scores[stats._scores.Count-1];
			for (int i = 0; i < stats._scores.Count; i++) {
				totalScore += stats._scores[i];
			}
		}
		
		// Save out with shortcut, hackish
		SpectrumGlobalRules.instance.highScore = highScore;
		
		addTextCellToScrollList(list, "total games", stats._scores.Count.ToString("n0"), _statsScreen.totalGamesTexture);
		addTextCellToScrollList(list, "high score", highScore.ToString("n0"), _statsScreen.highScoreTexture);
		// The average is read from stats._averageScore and is not computed from _scores here.
		addTextCellToScrollList(list, "average", stats._averageScore.ToString("n0"), _statsScreen.averageScoreTexture);
	}
}
