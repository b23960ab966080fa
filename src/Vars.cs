/*
 * Global static state read and written across the game. It holds the mode and menu state, player
 * resources, stage progress, sound settings, tutorial flags, the pause flag that a spent bomb
 * sets, and the tile color palette.
 */
using UnityEngine;
using LitJson;

class Vars{

	public enum MODE{ TIMEATTACK = 2, ADVENTURE = 3 };
	public static MODE mode = MODE.ADVENTURE;

	public enum STATE{ MENU, MENU_EXIT, MENU_GOLD, MENU_GOLD_RESULT, MENU_HEART, MENU_ITEM , MENU_NOT, MENU_TIME, MENU_ROULLET, MENU_ROULLET_START, MENU_STAGE, MENU_TIMEMODERANK, TIMEATTACK, ADVENTURE };
	public static STATE state = STATE.MENU;
	public static SoundSource soundSource = null;

	public static int version = 4;
	public static bool test = false;

	public static string id = string.Empty;   //device id
	
	public static string nick = string.Empty; //user nick

	/// <summary>
	/// Width scale factor: CubeScript shrinks cells when it is below 1, and Util multiplies
	/// positions and scales by it.
	/// </summary>
	public static float screenWid = 0;

	public static int snd = 1;
	public static int bgm = 1;

	public static int heart = 0;
	public static int maxHeart = 5;

	public static int lastHeartChargeTime = 0;
	
	public static int chargeTime = 900;
	
	public static int gold = 0;
	public static int item_1 = 0;
	public static int item_2 = 0;
	public static int item_3 = 0;

	public static bool newLogin = false;
	
	
	public static string date  = string.Empty;

	public static WWW www = null;

	public static string rankData = string.Empty;
	public static int maxStage = 300;
	public static int clearStage = 0;
	public static int curStage = 0;

	/// <summary>
	/// Sized maxStage+1, so indexes 0 through 300 are valid; score has the same size.
	/// </summary>
	public static int[] star = new int[maxStage+1];

	public static int totalStar = 0;

	public static int[] score = new int[maxStage+1];

	public static JsonData limitData = null;
	public static JsonData targetData = null;

	public static int timeModeBestScore = 0;
	public static int timeAttackFullTime = 90;

	public static bool isTuto = false;
	public static int tuto_time = 0;
	public static int tuto_adv = 0;
	/// <summary>
	/// CubeScript.checkBoom sets this to true when a bomb counter drops below zero.
	/// </summary>
	public static bool pause = false;

	public static int playTime = 0;

	/// <summary>
	/// Five colors; CubeScript reads entry num-1, so tile numbers 1 to 5 map to entries 0 to 4.
	/// </summary>
	public static Color[] color = {
		new Color(0xA9/255f, 0xF8/255f, 0x7E/255f),
		new Color(0xFF/255f, 0x78/255f, 0xF0/255f),
		new Color(0xFF/255f, 0xEA/255f, 0x2F/255f),
		new Color(0xFF/255f, 0x37/255f, 0x37/255f),
		new Color(0xBA/255f, 0x3C/255f, 0xDD/255f)
	};

}
