/*
 * String keys for interactive quests: numbered main tutorial steps, a sub quest for researching a
 * rare cat, and the key that locks main quest continuation.
 */
using UnityEngine;


public static class InterectingQuestKeys
{
	public const string MAIN_TUTORIAL1		= "Main_Tutorial01";
	public const string MAIN_TUTORIAL2		= "Main_Tutorial02";
	public const string MAIN_TUTORIAL3		= "Main_Tutorial03";
	public const string MAIN_TUTORIAL5		= "Main_Tutorial05";
	public const string MAIN_TUTORIAL6		= "Main_Tutorial06";
	public const string MAIN_TUTORIAL7		= "Main_Tutorial07";
	public const string RESEARCH_RARE_ANGEL = "Sub_Angel_01";
	public const string MAINQUEST_LOCK = "Main_Continue";
}
