/*
 * Builds achievement families from the remote config. The first construction fills three shared
 * tables that map config strings to achievement, tile and boost types. For each family entry,
 * loadFamily maps the family string to a type, builds one mission per listed entry, wraps them in
 * the subclass chosen for that type, sorts them and files the family under its type. Several
 * families may share a type, so each type maps to a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
public class AchievementsBuilder
{
	
	/// <summary>
	/// Static and filled only while still null, so later constructions reuse the same tables; its
	/// null state is the flag for that check.
	/// </summary>
	private static Dictionary<string, AchievementTypes> _typeDictionary = null;
	private static Dictionary<string, TileType> _tileTypeDictionary;
	private static Dictionary<string, BoostTypes> _boostTypeDictionary;
	
	public AchievementsBuilder()
	{
		if (_typeDictionary == null)
		{
			// The capacities are only initial sizes; the dictionaries grow if more entries are
			// added.
			_typeDictionary = new Dictionary<string, AchievementTypes>(25);
			_tileTypeDictionary = new Dictionary<string, TileType>(6);
			_boostTypeDictionary = new Dictionary<string, BoostTypes>(2);
			
			_typeDictionary.Add("chain.length", AchievementTypes.kACHIEVEMENT_CHAINLENGTH);
			_typeDictionary.Add("bombs.destroyed", AchievementTypes.kACHIEVEMENT_ROUNDBOMBS);
			_typeDictionary.Add("chain.boardpercent", AchievementTypes.kACHIEVEMENT_CHAINLENGTH_PERCENTBOARDDESTROYED);
			_typeDictionary.Add("chain.nocolor", AchievementTypes.kACHIEVEMENT_CHAINLENGTH_COLORLESS);
			_typeDictionary.Add("chain.differentcolors", AchievementTypes.kACHIEVEMENT_CHAINLENGTH_DIFFERENTCOLORS);	
			_typeDictionary.Add("chain.score", AchievementTypes.kACHIEVEMENT_CHAINLENGTH_SCORE);	
			_typeDictionary.Add("score.total", AchievementTypes.kACHIEVEMENT_TOTALSCORE);
			_typeDictionary.Add("chains.samecolors", AchievementTypes.kACHIEVEMENT_CHAINS_SAMECOLORS);
			_typeDictionary.Add("combo.max", AchievementTypes.kACHIEVEMENT_CHAINMULTIPLIER_MAX);
			_typeDictionary.Add("special.scoreandpop", AchievementTypes.kACHIEVEMENT_POPONEHUNDRED_SCOREUNDERONEHUNDRED);
			_typeDictionary.Add("colors.destroyed", AchievementTypes.kACHIEVEMENT_ROUNDCOLOR);
			_typeDictionary.Add("tiles.destroyed", AchievementTypes.kACHIEVEMENT_ROUNDTILES);
			_typeDictionary.Add("boost.slowtime", AchievementTypes.kACHIEVEMENT_BOOST_USE_SLOWMOTION);
			_typeDictionary.Add("boost.colorbomb", AchievementTypes.kACHIEVEMENT_BOOST_USE_COLORBOMB);
			_typeDictionary.Add("boost.shuffle", AchievementTypes.kACHIEVEMENT_BOOST_USE_SHUFFLE);
			_typeDictionary.Add("boost.longchains", AchievementTypes.kACHIEVEMENT_BOOST_USE_LONGCHAINS);
			_typeDictionary.Add("boost.extratime", AchievementTypes.kACHIEVEMENT_BOOST_USE_EXTRATIME);
			
			// Fruit names map to tile colours; they are used as the "other" value of colour
			// families.
			_tileTypeDictionary.Add("apple", TileType.Red);
			_tileTypeDictionary.Add("orange", TileType.Orange);
			_tileTypeDictionary.Add("lemon", TileType.Yellow);
			_tileTypeDictionary.Add("lime", TileType.Green);
			_tileTypeDictionary.Add("blueberry", TileType.Blue);
			_tileTypeDictionary.Add("blackberry", TileType.Magenta);
			
			// Boost names used as the "other" value of boost families.
			_boostTypeDictionary.Add("slowtime", BoostTypes.ACTIVE_SLOWMOTION);
			_boostTypeDictionary.Add("colorbomb", BoostTypes.ACTIVE_COLORBOMB);
			_boostTypeDictionary.Add("shuffle", BoostTypes.ACTIVE_SHUFFLE);
			_boostTypeDictionary.Add("longchains", BoostTypes.START_LONG_CHAINS);
			_boostTypeDictionary.Add("extratime", BoostTypes.START_TIME_TILE);
		}
	}
	
	/// <summary>
	/// The pop-and-score type gets the subclass that also reads a score limit; every other type
	/// gets a plain AchievementObject. The description is passed through Translations.Xlat before
	/// initialize, and type is assigned afterwards.
	/// </summary>
	private AchievementObject createAchievementObjectWithProperties(Properties config, AchievementTypes type)
	{
		AchievementObject obj;
		
		switch (type)
		{
		case AchievementTypes.kACHIEVEMENT_POPONEHUNDRED_SCOREUNDERONEHUNDRED:
			obj = new PopAndScoreSpecialCaseAchievementObject();
			break;
		default:
			obj = new AchievementObject();
			break;
		}
		
		string id = config.GetString("id");
		string description = config.GetString("description");
		string translatedDescription = Translations.Xlat(description);
		float numericalValue = config.GetFloat("value");
		int order = config.GetInt("order");
		int coins = config.GetInt("coins");
		
		obj.initialize(id, numericalValue, translatedDescription, order, coins, config);
		obj.type = type;
		return obj;
	}
	
	/// <summary>
	/// "family" selects the type, "ascending" picks the sort direction, "realtime" is passed to the
	/// family, and the optional "other" names the targeted tile or boost.
	/// </summary>
	private void loadFamily(Properties config, Dictionary<AchievementTypes, List<AchievementFamilyObject>> container)
	{
		string familyId = config.GetString("family");
		
		string familyDesc = Translations.Xlat(config.GetString("description"));
		bool ascending = config.GetBool("ascending");
		bool realTime = config.GetBool("realtime");
		
		string other = null;
		
		if (config.Contains("other"))
		{
			other = config.GetString("other");
		}
		
		// An unknown family string is logged and the whole family is skipped, so none of its
		// missions load.
		if (!_typeDictionary.ContainsKey(familyId))
		{
			Debug.Log("ACHIEVEMENT FAMILY ID NOT FOUND: " + familyId);
			return;
		}
		
		AchievementTypes type = _typeDictionary[familyId];
		
		// Each listed entry becomes a mission of the family's type, in config order.
		List<Properties> achievements = config.GetList<Properties>("achievements");
		List<AchievementObject> achievementList = new List<AchievementObject>();
		
		foreach (Properties props in achievements)
		{
			achievementList.Add(createAchievementObjectWithProperties(props, type));
		}
		
		AchievementFamilyObject familyObj = null;
		
		// Chain-multiplier and round-tile families both use the accumulating
		// CachedNumberAchievementFamilyObject; types not listed use the base family.
		switch(type)
		{
		case AchievementTypes.kACHIEVEMENT_CHAINLENGTH_COLORLESS:
			familyObj = new ColorlessChainAchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
		case AchievementTypes.kACHIEVEMENT_CHAINLENGTH_DIFFERENTCOLORS:
			familyObj = new MultiColoredChainAchievementFamily();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
		case AchievementTypes.kACHIEVEMENT_CHAINS_SAMECOLORS:
			familyObj = new MultipleSameColorChainAchievementFamily();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
		case AchievementTypes.kACHIEVEMENT_CHAINMULTIPLIER_MAX:
			familyObj = new CachedNumberAchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
		case AchievementTypes.kACHIEVEMENT_POPONEHUNDRED_SCOREUNDERONEHUNDRED:
			familyObj = new PopAndScoreSpecialCaseAchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
		// "other" must name one of the six fruits; a missing or unknown value makes the dictionary
		// lookup throw.
		case AchievementTypes.kACHIEVEMENT_ROUNDCOLOR:
			familyObj = new TargetedTileAchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			((TargetedTileAchievementFamilyObject)familyObj).setTileType(_tileTypeDictionary[other]);
			break;
		case AchievementTypes.kACHIEVEMENT_ROUNDTILES:
			familyObj = new CachedNumberAchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
			
		// All five boost types share one class; "other" must be one of the five boost names, or
		// the lookup throws.
		case AchievementTypes.kACHIEVEMENT_BOOST_USE_SHUFFLE:
		case AchievementTypes.kACHIEVEMENT_BOOST_USE_SLOWMOTION:
		case AchievementTypes.kACHIEVEMENT_BOOST_USE_EXTRATIME:
		case AchievementTypes.kACHIEVEMENT_BOOST_USE_COLORBOMB:
		case AchievementTypes.kACHIEVEMENT_BOOST_USE_LONGCHAINS:
			familyObj = new TargetedBoostAchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			((TargetedBoostAchievementFamilyObject)familyObj).setBoostType(_boostTypeDictionary[other]);
			break;
		default:
			familyObj = new AchievementFamilyObject();
			familyObj.initialize(achievementList, familyId, familyDesc, realTime);
			break;
		}
		
		// Sorting runs after initialize, once the family holds its missions.
		if (ascending)
		{
			familyObj.orderAscending();
		}
		else
		{
			familyObj.orderDescending();
		}
		
		// Families that share a type are appended in config order.
		if (container.ContainsKey(type))
		{
			List<AchievementFamilyObject> families = container[type];
			families.Add(familyObj);
		}
		else
		{
			List<AchievementFamilyObject> families = new List<AchievementFamilyObject>();
			families.Add(familyObj);
			container.Add(type, families);
		}
	}
	
	/// <summary>
	/// Builds a new container on each call from RemoteConfig.config's "achievements" list; it needs
	/// the lookup tables that the constructor fills.
	/// </summary>
	public Dictionary<AchievementTypes, List<AchievementFamilyObject>> loadAchievementsFromConfig()
	{
		Dictionary<AchievementTypes, List<AchievementFamilyObject>> localContainer = new Dictionary<AchievementTypes, List<AchievementFamilyObject>>();
		
		List<Properties> achievementFamilies = RemoteConfig.config.GetList<Properties>("achievements");
		foreach (Properties props in achievementFamilies)
		{
			loadFamily(props, localContainer);
		}
		return localContainer;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for a string not in the table.
	/// </summary>
	public AchievementTypes getTypeForFamilyString(string familyId)
	{
		return _typeDictionary[familyId];
	}
}
