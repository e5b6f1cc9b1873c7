/*
 * Defines the string keys the game's localized text is looked up by, one public static field per
 * on-screen phrase. Every value equals its field name except LANG_ID, whose value is lowercase.
 * The fields are static but not readonly, so any code can reassign a key at runtime.
 */
using UnityEngine;

public class LString
{
	static public string LANG_ID			= "lang_id";
	
	/// <summary>
	/// Keys for the score screen and its follow-up buttons.
	/// </summary>
	static public string YOUR_SCORE			= "YOUR_SCORE";
	static public string NEW_RECORD			= "NEW_RECORD";
	static public string CONTINUE			= "CONTINUE";
	static public string MAIN_MENU			= "MAIN_MENU";
	static public string RETRY				= "RETRY";
	
	/// <summary>
	/// Keys for shop and menu buttons.
	/// </summary>
	static public string BUY				= "BUY";
	static public string PLAY				= "PLAY";
	static public string BACK				= "BACK";
	static public string EQUIP				= "EQUIP";
	
	static public string NO_ENOUGH_MONEY    = "NO_ENOUGH_MONEY";

	/// <summary>
	/// Keys for garage tabs, labels and settings toggles.
	/// </summary>
	static public string SPEED				= "SPEED";
	static public string PAINT				= "PAINT";
	static public string WHEELS				= "WHEELS";
	static public string UPGRADE			= "UPGRADE";
	static public string LOCKED				= "LOCKED";
	static public string PRICE				= "PRICE";
	static public string SETTINGS			= "SETTINGS";
	static public string MUSIC				= "MUSIC";
	static public string SOUNDS				= "SOUNDS";
	static public string	GARAGE			= "GARAGE";
	static public string	TOTAL			= "TOTAL";
	static public string	LOADING			= "LOADING";

	static public string	CAREER			= "CAREER";
	
	static public string	QUICK_RACE			= "QUICK_RACE";
	
	static public string	RACE			= "RACE";
	static public string	STATISTICS			= "STATISTICS";
	
	/// <summary>
	/// Keys for car stat labels shown alongside upgrades.
	/// </summary>
	static public string	POWER			= "POWER";
	static public string	GRIP			= "GRIP";
	static public string	WEIGHT			= "WEIGHT";
	
	static public string	UNEQUIP			= "UNEQUIP";
	
	/// <summary>
	/// Per-upgrade description keys, one for each upgrade kind that CarItem tracks.
	/// </summary>
	static public string	ENGINE_INFO			= "ENGINE_INFO";
	static public string	NITRO_INFO			= "NITRO_INFO";
	static public string	GEARBOX_INFO			= "GEARBOX_INFO";
	static public string	TYRES_INFO			= "TYRES_INFO";
	static public string	WEIGHT_INFO			= "WEIGHT_INFO";
	
	/// <summary>
	/// Keys for race setup choices, matching the RaceLength and Difficulty values CommonScript
	/// uses.
	/// </summary>
	static public string	OPPONENT			= "OPPONENT";
	
	static public string	LENGTH			= "LENGTH";
	static public string	DIFFICULTY			= "DIFFICULTY";
	
	static public string	EASY			= "EASY";
	static public string	MEDIUM			= "MEDIUM";
	static public string	HARD			= "HARD";
	
	static public string	MILE_1_4			= "MILE_1_4";
	static public string	MILE_1_2			= "MILE_1_2";

	static public string	GO			= "GO";
	
	/// <summary>
	/// Keys for the race result screen, including time, speed and prize breakdown lines.
	/// </summary>
	static public string	YOU_WIN			= "YOU_WIN";
	static public string	YOU_LOST			= "YOU_LOST";
	static public string	RESULT			= "RESULT";
	
	static public string	WININGS			= "WININGS";
	
	static public string	YOUR_TIME			= "YOUR_TIME";
	static public string	OPPONENTS_TIME			= "OPPONENTS_TIME";
	static public string	MAX_SPEED			= "MAX_SPEED";
	static public string	PERFECT_SHIFTS			= "PERFECT_SHIFTS";
	static public string	RACE_PRIZE			= "RACE_PRIZE";
	static public string	LAUNCH_BONUS			= "LAUNCH_BONUS";
	static public string	GOOD_SHIFTS			= "GOOD_SHIFTS";
	static public string	TOTAL_WON			= "TOTAL_WON";
	static public string	CAREER_WON			= "CAREER_WON";
	
	static public string	PAUSE			= "PAUSE";
	
	static public string	ON			= "ON";
	static public string	OFF			= "OFF";
	
	static public string	INSTRUCTIONS			= "INSTRUCTIONS";
	
	static public string	UNITS			= "UNITS";
}
