/*
 * Parses a tilde-separated text asset into numbered debug race configs, steps through them one
 * race at a time, and writes a report for each race plus a running aggregate to the app's
 * persistent data folder. All state is static and shared. Initialize must run before CurConfig,
 * NextConfig, IsLastConfig or ReportRaceResult, because they all read the dictionary it builds.
 * The index starts at 0. NextConfig advances it and pushes the new config's tier into
 * RegionDataManager. Activate and Deactivate only toggle the flag that IsEnabled returns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;




public class DebugRaceSimManager : MonoBehaviour
{
	
	private static bool			_isEnabled;
	private static int 			_curRaceIdx;
	/// <summary>
	/// Keys run from 0 in parse order with no gaps, so the current race index is also the lookup
	/// key.
	/// </summary>
	private static Dictionary<int, DebugRaceSimConfig> _configs;



	public static bool IsEnabled()
	{
		return _isEnabled;
	}



	public static void Initialize()
	{
		string dataStr = TextAssetManager.Instance.DEBUG_RACE_SIM_DATA.text;
		_configs = new Dictionary<int, DebugRaceSimConfig>();
		
		int configIdx = 0;
		string[] configLines = dataStr.Split(new char[]{'\n'});
		foreach ( string lineStr in configLines )
		{
			string[] parts = lineStr.Split('~');
			// Only lines with at least 14 tilde fields are used; shorter or blank lines are
			// skipped silently. Field layout: 0-3 user horse attributes, 4-7 CPU horse attributes,
			// 8 whip delay, 9 whip distance, 10 start error, 11 repeat count, 12 tier, 13 name.
			if (parts.Length > 13)
			{
				// Each line becomes simCount identical configs. A count of 3 adds three
				// consecutive keys, and a count of 0 or less adds none. int.Parse and float.Parse
				// throw on non-numeric fields, which stops the whole parse.
				int simCount = int.Parse( parts[11] );

				for(int i=0; i < simCount; i++)
				{
					DebugRaceSimConfig config = new DebugRaceSimConfig();
					config.DelayBetweenWhips 	= float.Parse( parts[8] );
					config.WhipDistFromPerfect 	= float.Parse( parts[9] );
					config.StartError 			= float.Parse( parts[10] );
					config.Tier 				= int.Parse( parts[12] );
					config.FriendlyName			= parts[13];

					Horse userHorse = new Horse(Horse.GeneticSource.Theoretical);
					userHorse.attr1 			= float.Parse( parts[0] );
					userHorse.attr2 			= float.Parse( parts[1] );
					userHorse.attr3 			= float.Parse( parts[2] );
					userHorse.attr4 			= float.Parse( parts[3] );
					// Only the user horse gets a fixed colour; the CPU horse keeps whatever the
					// constructor gives it.
					userHorse.horsecolor		= "Horse_White";

					Horse cpuHorse = new Horse(Horse.GeneticSource.Theoretical);
					cpuHorse.attr1 				= float.Parse( parts[4] );
					cpuHorse.attr2 				= float.Parse( parts[5] );
					cpuHorse.attr3 				= float.Parse( parts[6] );
					cpuHorse.attr4 				= float.Parse( parts[7] );

					config.CPUHorse = cpuHorse;
					config.UserHorse = userHorse;
					
					_configs.Add( configIdx, config );
					configIdx += 1;
				}

			}
		}

		_curRaceIdx = 0;
	}



	public static void Activate()
	{
		_isEnabled = true;
	}

	public static void Deactivate()
	{
		_isEnabled = false;
	}



	/// <summary>
	/// Throws KeyNotFoundException once the index has moved past the last key or when nothing was
	/// parsed.
	/// </summary>
	public static DebugRaceSimConfig CurConfig()
	{
		return _configs[_curRaceIdx];
	}



	public static Dictionary<int, DebugRaceSimConfig> GetConfigs()
	{
		return _configs;
	}



	public static bool IsLastConfig()
	{
		// With no configs this compares against -1 and returns false.
		return _curRaceIdx == _configs.Count - 1;
	}



	public static void NextConfig()
	{
		_curRaceIdx++;
		// The region is switched after the increment, so the next race runs at the new config's
		// tier. Calling this when IsLastConfig is true makes CurConfig throw.
		RegionDataManager.Instance.CUR_REGION = CurConfig().Tier;
		Logger.Info("[DebugRaceSimConfig] moving to next config: " + _curRaceIdx, "cyan");
	}



	public static void ReportRaceResult(bool didUserWin, OmniataDictionary parameters)
	{
		// The report file is named after the current UTC file time, so each race writes its own
		// file; a same-named file is deleted first.
		string filePrefix = System.DateTime.Now.ToFileTimeUtc().ToString();
		string filenameStr = filePrefix + ".txt";
	
		FileInfo file = new FileInfo(Path.Combine(Application.persistentDataPath, filenameStr));
		if( file.Exists )
		{
			file.Delete();
		}
		StreamWriter sw = new StreamWriter( file.FullName );
		sw.WriteLine("Race report: " + filePrefix);
		sw.WriteLine("- Tier " + CurConfig().Tier);
		sw.WriteLine("- " + CurConfig().FriendlyName);
		sw.WriteLine("- User Won: " + didUserWin.ToString().ToUpper());
		sw.WriteLine(" ");
		sw.WriteLine("Horse,FinishPosition,FinishTime,Speed,Accel,TotalAttribs");
		// The parameters must contain the user_horse_* keys and cpu_horse_1 to cpu_horse_5 keys,
		// or the dictionary indexer throws partway through writing.
		sw.WriteLine("User Horse," + parameters.Dictionary["user_horse_finishpos"] + "," + parameters.Dictionary["user_horse_finishtime"]
		             	 + "," + parameters.Dictionary["user_horse_speed"] + "," + parameters.Dictionary["user_horse_accel"] + "," + parameters.Dictionary["user_horse_attribs"] );
		for (int i=1; i < 6; i++)
		{
			sw.WriteLine("CPU_Horse_" + i + "," + parameters.Dictionary["cpu_horse_"+i+"_finishpos"] + "," + parameters.Dictionary["cpu_horse_"+i+"_finishtime"]
			             	 + "," + parameters.Dictionary["cpu_horse_"+i+"_speed"] + "," + parameters.Dictionary["cpu_horse_"+i+"_accel"] + "," + parameters.Dictionary["cpu_horse_"+i+"_attribs"] );
		}

		sw.Close();
		sw.Dispose();

		// aggregate.txt is rewritten in full. Existing lines are read, the file is deleted, and
		// all lines are written back with one new tab-separated line (name, win flag, user finish
		// time) at the end.
		file = new FileInfo(Path.Combine(Application.persistentDataPath, "aggregate.txt"));
		List<string> existingLines = new List<string>();
		if( file.Exists )
		{
			StreamReader readIn = file.OpenText();
			string line;
			while((line = readIn.ReadLine() ) != null)
			{
				existingLines.Add(line);
			}
			readIn.Close();
			file.Delete();
		}

		existingLines.Add( CurConfig().FriendlyName + "\t" + didUserWin + "\t" + parameters.Dictionary["user_horse_finishtime"] );
		sw = new StreamWriter( file.FullName );
		foreach ( string s in existingLines )
		{
			sw.WriteLine(s);
		}
		sw.Close();
		sw.Dispose();
	}

}
