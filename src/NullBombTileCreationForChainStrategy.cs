namespace com.drabetec.spectrum.strategy.bombtilecreation
{
	/// <summary>
	/// Never makes a bomb.
	/// </summary>
	public class NullBombTileCreationForChainStrategy : BombTileCreationForChainStrategy
	{
		public NullBombTileCreationForChainStrategy()
		{
			// No chain has this length, so the bomb cue never plays.
			bonusTileSelectionLength = -1;
		}

		public override bool CanRun(int selectionIndex)
		{
			return false;
		}

		public override void Run(int selectionIndex)
		{
		}
	}
}
