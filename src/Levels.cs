/*
 * Loads a stage layout from text into static fields that the rest of the game reads after a call
 * returns. Load reads the bundled resource "map/<stage>", TutoLoad reads "map/tuto<stage>", and
 * loadGame downloads "<name>.txt" through the GetData coroutine. GetData falls back to Load if the
 * download fails, then messages MenuManager or GameManager. Every format is read in blocks: line
 * one is mission JSON, line two is target JSON, and the remaining lines are comma-separated
 * integer cube codes.
 */
using UnityEngine;
using System.Collections;

public class Levels : Singleton<Levels>
{
	/// <summary>
	/// Reassigned on every Load or TutoLoad call; it stays null after a lookup that finds no
	/// resource.
	/// </summary>
	public TextAsset data;
	private System.IO.StreamReader dataStream;
	private System.IO.FileStream file;

	/// <summary>
	/// Raw text of the first line of the last block read; Load, TutoLoad and GetData also put its
	/// parsed form in Vars.limitData.
	/// </summary>
	public static string mission;
	public static string target;
	/// <summary>
	/// Indexed [row, column]; each successful load replaces it with a new zeroed array, so cells
	/// the file never names read 0.
	/// </summary>
	public static int[,] cubes;
	/// <summary>
	/// Load and TutoLoad reset both counters to 0 before parsing; GetData leaves them as they are.
	/// </summary>
	public static int bubbleCount;
	public static int ladybugCount;
	public static int totalLine = 0;
	public static bool testMode = false;
	/// <summary>
	/// Set by Load and loadGame so that GetData can fall back to Load with the same stage number.
	/// </summary>
	private int selectStage;

	private string dataURL = "http://levels.example/POPMON/";

	void Start () {
		DontDestroyOnLoad(this);
	}

	public void Load(int stage)
	{
		// Lines per block: two header lines plus up to 103 grid rows, followed by one separator
		// line that is read and discarded.
		int row = 105;
		bubbleCount = 0;
		ladybugCount = 0;

		selectStage = stage;
		testMode = false;
		if (!testMode)
		{
			data = Resources.Load("map/" + stage, typeof(TextAsset)) as TextAsset;
			// Returning here leaves cubes, mission and target as the previous stage left them.
			if (data == null)
			{
				return;
			}
			using (FastStringReader reader = new FastStringReader(data.text))
			{
				bool skip = false;
				// A fresh array is made once per call, not once per block, so a later block
				// overwrites only the rows it writes.
				cubes = new int[G.rows, G.cols];

				for (int tt = 0 ; tt < G.rows ; tt++ )
				{
					for (int t = 0; t < G.cols ; t++)
					{
						cubes[tt,t] = 0;
					}
				}
				// Repeats until a read returns null, so a file with several blocks ends with the
				// last block's headers.
				while ( !skip )
				{
					// Resetting per block makes each block write its grid from row 0.
					int lineNum = 0;
					for (int tt = 0 ; tt < row ; tt++ )
					{
						string line = reader.ReadLine();
						if ( line == null )
						{
							skip = true;
							reader.Close();
							break;
						}
						if(tt == 0)//미션
						{
							mission = line;
							// The parsed JsonData replaces Vars.limitData; malformed JSON makes
							// LitJson throw and stops the load partway.
							Vars.limitData = LitJson.JsonMapper.ToObject(mission);
						}
						else if(tt == 1)//목표
						{
							target = line;
							Vars.targetData = LitJson.JsonMapper.ToObject(target);
						}
						else
						{
							string[] b_data2 = line.Split(","[0]);
							bool emptyLine = true;
							// Stops one short because rows end with a comma, e.g. "3,0,1," splits
							// into ["3","0","1",""] and only the three numbers are parsed.
							for (int t = 0; t < b_data2.Length - 1 ; t++)
							{
								// Nothing here checks bounds, so the file's rows and columns must
								// fit within G.rows by G.cols or indexing throws.
								cubes[lineNum,t] = int.Parse(b_data2[t]);
							}
							if (!emptyLine)
							{
								totalLine++;
							}
							lineNum++;
						}
					}
					// A block that filled all 105 lines is followed by one separator line; a null
					// here ends the loop instead.
					if (!skip)
					{
						string line = reader.ReadLine();
						if ( line == null )
						{
							skip = true;
							reader.Close();
						}
					}
				}
			}
		}
		else
		{
			if(dataStream == null)
			{
				string directoryPath = Application.persistentDataPath;
				directoryPath = directoryPath.Substring(0,directoryPath.LastIndexOf('/'));
				// 이것으로 파일의 위치값을 결정.
				directoryPath = System.IO.Path.Combine(directoryPath,"00"+stage+".txt");
				if(System.IO.File.Exists(directoryPath))
				{
					file = new System.IO.FileStream(directoryPath,System.IO.FileMode.Open,System.IO.FileAccess.Read);
					dataStream = new System.IO.StreamReader(file);
				}
				if(dataStream == null)
				{
					return;
				}
			}
			bool downStream = false;
			while ( !downStream )
			{
				cubes = new int[G.rows,G.cols];
				for (int tt = 0 ; tt < G.rows ; tt++ )
				{
					for (int t = 0; t < G.cols ; t++)
					{
						cubes[tt,t] = 0;
					}
				}
				for (int i=0;i<row;i++)//row count
				{
					string line = dataStream.ReadLine();
					if ( line == null )
					{
						downStream = true;
						dataStream.Close();
						dataStream = null;
						file.Close();
						break;
					}
					if(i == 0)//미션
					{
						mission = line;
					}
					else if(i == 1)//목표
					{
						target = line;
					}
					else
					{
						string[] b_data = line.Split(","[0]);
						for (int j=0;j< b_data.Length;j++)// cols count
						{
							cubes[i-2,j] = int.Parse(b_data[j]);
						}
					}
				}
				if (!downStream)
				{
					string line = dataStream.ReadLine();
					if ( line == null )
					{
						downStream = true;
						dataStream.Close();
						dataStream = null;
						file.Close();
					}
				}
			}
		}
	}

	/// <summary>
	/// pName must be a decimal stage number, because int.Parse throws before any download starts.
	/// </summary>
	public void loadGame ( string pName)
	{
		selectStage = int.Parse(pName);
		string referenceDataFileName = pName+".txt"; //reference data file type
		StartCoroutine(GetData(referenceDataFileName));
	}

	/// <summary>
	/// Coroutine: the yield suspends it until the WWW request finishes, and the code after the
	/// yield runs on a later frame.
	/// </summary>
	private IEnumerator GetData (string filename) {
		string get_url = dataURL + filename;
		WWW getData = new WWW(get_url);
		yield return getData;

		if(getData.error != null)
		{
			// The download failed, so the stage is read from the game's own level files instead.
			Debug.Log("level download failed: " + getData.error);
			// Load may return early when there is no bundled resource, but the manager message
			// below is still sent.
			Load(selectStage);
		}
		else
		{
			using (FastStringReader reader = new FastStringReader(getData.text))
			{
				bool skip = false;
				cubes = new int[G.rows,G.cols];
				for (int i = 0 ; i < G.rows ; i++ )
				{
					for (int j = 0; j < G.cols ; j++)
					{
						cubes[i,j] = 0;
					}
				}
				// Same 105-line block layout as Load.
				int totalRows = 105;
				while ( !skip )
				{
					int lineNum = 0;
					for (int i = 0 ; i < totalRows ; i++ )
					{
						string line = reader.ReadLine();
						if ( line == null )
						{
							skip = true;
							reader.Close();
							break;
						}
						if(i == 0)//미션
						{
							mission = line;
							Vars.limitData = LitJson.JsonMapper.ToObject(mission);
						}
						else if(i == 1)//목표
						{
							target = line;
							Vars.targetData = LitJson.JsonMapper.ToObject(target);
						}
						else
						{
							string[] b_data2 = line.Split(","[0]);
							bool emptyLine = true;
							// Unlike Load, this skips extra rows and columns from the downloaded
							// text instead of throwing on them.
							if (lineNum < cubes.GetLength(0))
							{
								for (int t = 0; t < b_data2.Length - 1 && t < cubes.GetLength(1) ; t++)
								{
									cubes[lineNum,t] = int.Parse(b_data2[t]);
								}
							}
							if (!emptyLine)
							{
								totalLine++;
							}
							lineNum++;
						}
					}
					if (!skip)
					{
						string line = reader.ReadLine();
						if ( line == null )
						{
							skip = true;
							reader.Close();
						}
					}
				}
			}
		}
		// Every path ends with the stage read, so the waiting manager is told once, here.
		if(GameObject.Find("MenuManager"))
		{
			// MenuManager takes priority: GameManager gets nextAdventure only when no MenuManager
			// object exists.
			GameObject.Find("MenuManager").SendMessage("loadStage");
		}
		else if(GameObject.Find("GameManager"))
		{
			GameObject.Find("GameManager").SendMessage("nextAdventure");
		}
	}

	/// <summary>
	/// Parses like Load but reads the "map/tuto" resources and leaves selectStage unchanged.
	/// </summary>
	public void TutoLoad(int stage)
	{
		int row = 105;
		bubbleCount = 0;
		ladybugCount = 0;

		testMode = false;
		if (!testMode)
		{
			data = Resources.Load("map/tuto" + stage, typeof(TextAsset)) as TextAsset;
			if (data == null)
			{
				return;
			}
			using (FastStringReader reader = new FastStringReader(data.text))
			{
				bool skip = false;
				cubes = new int[G.rows,G.cols];
				for (int tt = 0 ; tt < G.rows ; tt++ )
				{
					for (int t = 0; t < G.cols ; t++)
					{
						cubes[tt,t] = 0;
					}
				}
				while ( !skip )
				{
					int lineNum = 0;
					for (int tt = 0 ; tt < row ; tt++ )
					{
						string line = reader.ReadLine();
						if ( line == null )
						{
							skip = true;
							reader.Close();
							break;
						}
						if(tt == 0)//미션
						{
							mission = line;
							Vars.limitData = LitJson.JsonMapper.ToObject(mission);
						}
						else if(tt == 1)//목표
						{
							target = line;
							Vars.targetData = LitJson.JsonMapper.ToObject(target);
						}
						else
						{
							string[] b_data2 = line.Split(","[0]);
							bool emptyLine = true;
							// Every field is parsed, so tutorial rows must not end with a comma:
							// an empty last field makes int.Parse throw.
							for (int t = 0; t < b_data2.Length ; t++)
							{
								cubes[lineNum,t] = int.Parse(b_data2[t]);
							}
							if (!emptyLine)
							{
								totalLine++;
							}
							lineNum++;
						}
					}
					if (!skip)
					{
						string line = reader.ReadLine();
						if ( line == null )
						{
							skip = true;
							reader.Close();
						}
					}
				}
			}
		}
	}
}
