/*
 * Copies saved player state from PlayerPrefs into the static Vars fields and writes each change
 * back as it happens. Init must run before the other methods because they work on the Vars values
 * it loads. Stars and scores are stored as comma-joined strings that Init splits back apart.
 * Hearts refill on a timer: lastHeartChargeTime holds seconds from curTimeToInt's fixed UTC start,
 * and the value 0 means that no refill is pending.
 */
using UnityEngine;

public class LoadVars : Singleton<LoadVars>
{
	public int[] btnPosX = new int[] {-74,44,179,148,-118,-197,-148,293,293,210,282,169,67,-144,-267,-115,204,229,114,-99,-232,-194,-22,62,-84,-235,-169,-322,-210,-62,55,212,264,350,167,34,-144,-131,-56,-50,-215,-212,-33,95,249,275,179,51,-103,-303,-166,-47,47,184,4,-88,-184,-89,50,148,251,67,2,92,291,95,-64,-252,-230,-116,-8,39,159,20,-104,-31,-78,99,89,129,-68,-169,-70,27,184,237,109,78,175,264,-81,0,-31,-184,-171,-144,-251,-129,32,162,137,291,299,198,291,236,4,-183,-303,-210,-6,153,-34,-102,-260,-238,-112,36,74,191,252,310,240,274,167,72,-154,-295,-268,-238,-278,-140,-62,130,258,333,269,220,55,-104,-205,-290,-170,70,125,309,166,20,-181,-330,-154,13,169,190,41,-100,62,293,181,233,36,-109,-249,-316,-170,-228,-17,181,269,184,83,-18,-220,-338,-262,-81,-26,96,252,282,128,-19,-138,-246,-285,-39,125,274,333,203,-38,-254,-92,102,333,29,-165,16,55,-96,-287,-62,99,239,156,-36,-268,-99,104,299,207,205,111,0,-85,-137,-249,-249,-114,70,181,36,-70,-105,85,225,170,70,124,194,100,194,275,140,54,-85,-169,-262,-272,-256,-137,-155,-57,-16,85,194,140,124,124,15,-139,-238,-296,-309,-152,15,136,41,-244,-152,-55,-82,26,136,297,161,66,-85,-186,-256,-294,-220,-116,53,227,339,182,53,-82,-209,-326,-308,-186,8,159,252,192,53,-93,-155,-23,123,167,124,16,-116,-30,124,85,-12,-123,-231,-140,58,218,160,-140,-178,194,331,299,230,181,0,-140,-273,-192,-70,90,229,230,111,-70,-224,-215,-200,-41,41,-53,-210,-125,-238,-150};
	public int[] btnPosY = new int[] {-1976,-1956,-1975,-1860,-1819,-1763,-1678,-1827,-1732,-1592,-1529,-1394,-1440,-1506,-1457,-1387,-1322,-1159,-1145,-1242,-1248,-1007,-891,-811,-749,-718,-653,-599,-528,-462,-621,-760,-617,-563,-431,-377,-321,-217,-270,-148,-121,25,-31,-56,-92,56,69,69,44,123,119,156,230,262,318,404,495,531,453,396,495,588,665,713,721,818,817,852,948,908,902,1019,1046,1120,1296,1383,1466,1424,1502,1615,1613,1669,1719,1784,1822,1921,1944,2031,2076,2213,2013,2117,2240,2364,2476,2619,2681,2738,2725,2627,2512,2501,2701,2755,2846,2996,2901,2884,3097,3176,3095,3151,3205,3338,3342,3434,3455,3348,3472,3431,3289,3369,3552,3671,3738,3632,3619,3603,3751,3852,3934,3980,3841,3887,3895,4088,4186,4257,4153,4115,4190,4283,4313,4336,4455,4508,4566,4601,4469,4455,4590,4734,4689,4810,4830,4843,4943,4980,5006,5088,5059,5029,5010,5102,5145,5280,5238,5190,5311,5438,5471,5438,5462,5462,5584,5558,5663,5609,5652,5763,5799,5864,5831,5958,6049,6049,6012,5908,5984,6243,6214,6285,6356,6368,6471,6497,6525,6593,6693,6735,6800,6824,6867,6902,7058,6974,7004,7112,7209,7219,7437,7545,7599,7599,7502,7355,7464,7599,7638,7692,7692,7786,7816,7894,7948,7967,8054,8084,8174,8276,8406,8460,8537,8575,8514,8432,8317,8378,8460,8550,8575,8731,8748,8677,8650,8694,8802,8918,9036,9078,9031,9085,9187,9292,9371,9371,9358,9461,9449,9543,9597,9685,9723,9791,9934,9955,9880,9845,9764,9669,9760,9870,9956,10022,10076,10145,10155,10180,10169,10155,10180,10275,10315,10318,10348,10447,10534,10521,10508,10752,10820,10782,10883,10999,11033,11033,11111,11153,11227,11191,11137,11170,11299,11381,11381,11490,11544,11663,11615,11509,11613,11770,11944,11875,11842,11875,11938,11961,11969,12069,12194,12194,12112,12085,12205,12338,12434,12488,12595,12621,12621};

	public void Init()
	{
		// Runs first so that Vars.newLogin is set before anything else in Init reads state.
		newData();//새로운날짜 인지 파악하는중.

		// Equals (5/3)·(width/height); for example, a 1080×1920 screen gives 1.6667 × 0.5625 =
		// 0.9375, and a 3:5 screen gives exactly 1.
		Vars.screenWid = 5.0f/3.0f/(Screen.height*1.0f/Screen.width);
		Vars.id = PlayerPrefs.GetString("id");
		Vars.nick = PlayerPrefs.GetString("nick");
		Vars.bgm = PlayerPrefs.GetInt("bgm");
		Vars.snd = PlayerPrefs.GetInt("snd");
		Vars.heart = PlayerPrefs.GetInt("heart");
		Vars.lastHeartChargeTime = PlayerPrefs.GetInt("lastHeartChargeTime");
		Vars.gold = PlayerPrefs.GetInt("gold");
		Vars.item_1 = PlayerPrefs.GetInt("item_1");
		Vars.item_2 = PlayerPrefs.GetInt("item_2");
		Vars.item_3 = PlayerPrefs.GetInt("item_3");

		//진입 PlayerPrefs 정리
		for (int i=0 ; i < Vars.maxStage+1 ; i++)//별 초기화
		{
			Vars.star[i] = 0;
		}
		string getStar = PlayerPrefs.GetString("getStar");
		// The stored form is what saveStar writes, for example "0,3,2,". The split drops the
		// trailing empty piece and the count is capped at maxStage+1. Reading starts at index 1,
		// so for "0,3,2," the loop reads 3 and 2 and slot 0 stays 0.
		if(getStar.Length >= 2)
		{
			string[] strStar = getStar.Split(","[0]);
			int length_Star = strStar.Length -1;
			if(length_Star > Vars.maxStage+1)
			{
				length_Star = Vars.maxStage+1;
			}
			for (int j=1 ; j < length_Star ; j++)
			{
				Vars.star[j] = int.Parse(strStar[j]);
				// Adds each loaded star to Vars.totalStar; this method does not reset that total
				// first.
				Vars.totalStar += int.Parse(strStar[j]);
			}
		}

		for (int i=0 ; i < Vars.maxStage+1 ; i++)//점수 초기화
		{
			Vars.score[i] = 0;
		}
		string getScore = PlayerPrefs.GetString("getScore");
		if(getScore.Length >= 2)
		{
			string[] strScore = getScore.Split(","[0]);
			int length_Score = strScore.Length -1;
			if(length_Score > Vars.maxStage+1)
			{
				length_Score = Vars.maxStage+1;
			}
			// Unlike stars, scores are read from index 0.
			for (int j=0 ; j < length_Score ; j++)
			{
				Vars.score[j] = int.Parse(strScore[j]);
			}
		}

		Vars.clearStage = PlayerPrefs.GetInt("clearStage");
		Debug.Log("clearStage : " + Vars.clearStage);
		Vars.timeModeBestScore = PlayerPrefs.GetInt("timeModeBestScore");

		int firstPlay = PlayerPrefs.GetInt("firstPlay");
		// GetInt returns 0 for a missing key, so a fresh install gets sound and music on and full
		// hearts, and the flag prevents this from running again.
		if(firstPlay < 1)
		{
			Vars.bgm = 1;
			Vars.snd = 1;
			Vars.heart = Vars.maxHeart;
			PlayerPrefs.SetInt("bgm",Vars.bgm);
			PlayerPrefs.SetInt("snd",Vars.snd);
			PlayerPrefs.SetInt("heart",Vars.heart);


			PlayerPrefs.SetInt("firstPlay",1);
		}

		Vars.pause = false;

		Vars.tuto_time = PlayerPrefs.GetInt("tuto_time");
		Vars.tuto_adv = PlayerPrefs.GetInt("tuto_adv");
	}
	void Update()
	{
		// Clears only PlayerPrefs; the Vars values already loaded stay as they are until Init runs
		// again.
		if(Input.GetKeyDown(KeyCode.Alpha0))
		{
			Debug.Log("remove data");
			PlayerPrefs.DeleteAll();
			int clear = PlayerPrefs.GetInt("clearStage");
			Debug.Log("clearStage = " + clear);
		}
	}

	//진입 PlayerPrefs 정리
	public void saveScore()
	{
		string getScore = "";
		for(int i=0 ; i<Vars.score.Length;i++)
		{
			// Each entry is followed by a comma, e.g. [0,5,9] becomes "0,5,9,", which matches the
			// trailing piece Init drops.
			getScore+=Vars.score[i]+",";
		}
		PlayerPrefs.SetString("getScore",getScore);
	}

	public void saveStar()
	{
		string getStar = "";
		for(int i=0 ; i<Vars.star.Length;i++)
		{
			getStar +=Vars.star[i]+",";
		}
		PlayerPrefs.SetString("getStar",getStar);
	}

	public void newData()
	{
		// Compares local calendar days; this method sets newLogin only to true and does not store
		// the new date.
		string dtDate = System.DateTime.Now.ToString("yyyy/MM/dd");
		Vars.date = PlayerPrefs.GetString("date");
		if(Vars.date != dtDate)
		{
			Vars.newLogin = true;
		}
	}
	public void useHeart()
	{
		Vars.heart -=1;
		PlayerPrefs.SetInt("heart",Vars.heart);
		// Starts the refill timer only if none is running, so spending several hearts keeps the
		// original start time.
		if(Vars.lastHeartChargeTime == 0)
		{
			Vars.lastHeartChargeTime = curTimeToInt();
			PlayerPrefs.SetInt("lastHeartChargeTime",Vars.lastHeartChargeTime);
		}

	}
	public void addHeart()
	{
		Vars.heart +=1;
		PlayerPrefs.SetInt("heart",Vars.heart);
		// Reaching the cap clears the timer so that no refill is counted while hearts are full.
		if(Vars.heart >= Vars.maxHeart)
		{
			Vars.lastHeartChargeTime = 0;
			PlayerPrefs.SetInt("lastHeartChargeTime",Vars.lastHeartChargeTime);
		}
	}
	public string getFillTime()
	{
		// Shows a countdown below the cap, "FULL" at the cap, and "+n" above it, e.g. 7 hearts
		// with a cap of 5 gives "+2".
		string fillTime = Vars.heart < Vars.maxHeart ? Convert_TimeText() : "";
		if(Vars.heart == Vars.maxHeart)
		{
			fillTime = "FULL";
		}
		if(Vars.heart > Vars.maxHeart)
		{
			fillTime = "+" + (Vars.heart-Vars.maxHeart);
		}
		return fillTime;
	}

	public string Convert_TimeText()
	{
		// Seconds left in the current refill, e.g. chargeTime 600 with 125 s elapsed gives 475,
		// shown as "7:55".
		int sec = Vars.chargeTime-(curTimeToInt()-Vars.lastHeartChargeTime);
		if(sec <= 0)
		{
			// An expired timer credits the hearts earned before "0:00" is returned.
			getChargeHeartCount();
			return "0:00";// 하트 갯수 체크해서 당장 충전시켜주기
		}
		int seconds = sec % 60;
		int minutes = sec / 60;
		return string.Format("{0:0}:{1:00}",minutes,seconds);
	}

	public int curTimeToInt()
	{
		System.DateTime start = new System.DateTime(2016, 7, 1, 8, 0, 0, System.DateTimeKind.Utc);
		System.DateTime end = System.DateTime.UtcNow;
		// Whole seconds since a fixed UTC instant; every stored lastHeartChargeTime is measured on
		// this same scale.
		return (int)(end - start).TotalSeconds;
	}
	public void getChargeHeartCount()
	{
		int count = 0;
		// Each earned heart moves the timer forward by exactly chargeTime, so leftover time
		// carries over. With chargeTime 600, last 1000 and now 2300, two hearts are earned and
		// last becomes 2200, which is 100 s toward the next heart. At most maxHeart hearts are
		// counted per call.
		for(int i=0;i<Vars.maxHeart;i++)
		{
			if(Vars.lastHeartChargeTime+Vars.chargeTime <= curTimeToInt())
			{
				count++;
				Vars.lastHeartChargeTime += Vars.chargeTime;
			}
		}
		Vars.heart += count;
		// Any total at or above the cap is set to exactly maxHeart, and the timer is cleared.
		if(Vars.heart >= Vars.maxHeart)
		{
			Vars.heart = Vars.maxHeart;
			Vars.lastHeartChargeTime = 0;
		}
		PlayerPrefs.SetInt("heart",Vars.heart);
		PlayerPrefs.SetInt("lastHeartChargeTime",Vars.lastHeartChargeTime);
	}
	public void addGold(int count)
	{
		Vars.gold += count;
		PlayerPrefs.SetInt("gold",Vars.gold);
	}
	public void useGold(int count)
	{
		Vars.gold -= count;
		PlayerPrefs.SetInt("gold",Vars.gold);
	}
	public void setStage(int stage)
	{
		// Only raises the stored value, so replaying an earlier stage never lowers progress.
		if(stage > Vars.clearStage)
		{
			Vars.clearStage = stage;
			PlayerPrefs.SetInt("clearStage", Vars.clearStage);
		}
	}

	public string StringToBinary(string data)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (char b in data.ToCharArray())
			sb.Append(System.Convert.ToString((int)b, 2).PadLeft(8, '0'));
		return sb.ToString();
	}
}
