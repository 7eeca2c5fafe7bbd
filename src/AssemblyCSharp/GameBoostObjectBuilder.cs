namespace AssemblyCSharp
{
	/// <summary>
	/// Builds the GameBoostObject for a boost type.
	/// </summary>
	public class GameBoostObjectBuilder
	{
		public GameBoostObjectBuilder ()
		{
		}

		public GameBoostObject buildObjectForType(GameBoostTypes gameBoostType, BoostTypes boostType, Spectrum game)
		{
			// TODO(#6)
			throw new System.NotImplementedException();
		}
	}
}
