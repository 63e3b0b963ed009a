/*
 * Stores encrypted save data per level and difficulty under Application.dataPath, and turns level
 * descriptions into LevelDetails records added to GameManager.s3Levels. Level descriptions come
 * from a scene object's LevelShell component, a local text file, or newline-separated web response
 * text. Every parser turns waypoint lines "x@y" into "x,y|" segments and map lines of three or
 * four "@"-separated fields into comma-separated four-field segments joined by "|". Parsers return
 * true on success and null on failure, logging exceptions instead of throwing them. Save text goes
 * through Encrypt on write and Decrypt on read, and both use the same static IV and key.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

[Serializable]
public class fileIO : MonoBehaviour
{
	/// <summary>
	/// k1 supplies the IV and k2 the key as ASCII bytes: 16 bytes match Rijndael's default 128-bit
	/// block and 32 bytes give a 256-bit key. Encrypt and Decrypt must share this pair, or existing
	/// save files stop decrypting.
	/// </summary>
	private static string k1 = "1234567812345678";
	private static string k2 = "12345678123456781234567812345678";

	static public string content;

	public Hashtable hashFloats = new Hashtable();
	public Hashtable hashInts = new Hashtable();


	public static bool exists (string filename) {
		if(File.Exists(filename))
			return true;
		else
			return false;
	}

	// Save 
	public static void saveGameState(int lnum, int ldiff, string data) {
		// Save level number
		StreamWriter sw = new StreamWriter(Application.dataPath+"/SaveGame_"+lnum+"_"+ldiff+".txt");
		// The name is built from level and difficulty, so lnum 3 and ldiff 1 give
		// SaveGame_3_1.txt, and an existing file is overwritten. WriteLine adds a line break after
		// the Base64 text, which Convert.FromBase64String skips as whitespace when Decrypt parses
		// it.
		sw.WriteLine(Encrypt(data));
		sw.Close (); 
		sw = null;
	}
	
	public static string loadGameState(int lnum, int ldiff) {
		// No existence check here, so a missing file makes StreamReader throw to the caller;
		// checkSavedGame tests the same name pattern for the current level and difficulty.
		StreamReader sr = new StreamReader(Application.dataPath+"/SaveGame_"+lnum+"_"+ldiff+".txt");
		string data = sr.ReadToEnd ();
		sr.Close ();
		sr = null;
		return Decrypt(data);
	}
	
	public static void deleteGameState(int lnum, int ldiff) {
		string filename = Application.dataPath+"/SaveGame_"+lnum+"_"+ldiff+".txt";
		if(exists(filename)) {
			FileInfo theSourceFile = new FileInfo(filename);
			theSourceFile.Delete();
			theSourceFile = null;
		}
	}
	
	public static bool checkSavedGame() {	
		// Uses GameManager.levelToPlay and gameDifficulty in the same
		// "SaveGame_level_difficulty.txt" pattern as the save, load and delete methods.
		string filename = "SaveGame_"+GameManager.levelToPlay+"_"+GameManager.gameDifficulty+".txt";
		if (exists (Application.dataPath+"/"+filename))
			return true;
		else
			return false;
	}

	public static object GOread(GameObject go, int levelNum)
	{
		// Any exception, such as a waypoint line without "@" making temp_way[1] out of range, ends
		// in the catch, which logs it and returns null.
		try
    	{
			LevelShell currentLevel = (LevelShell)go.GetComponent("LevelShell");
			if (currentLevel) { 
				LevelDetails ld = new LevelDetails();
				ld.lID = levelNum; 
				ld.lVersion = currentLevel.lVersion;
				ld.lOwner = currentLevel.lOwner;	
				ld.lSerial = currentLevel.lID;		
				ld.lName = currentLevel.lName;	
				ld.lColor = currentLevel.lColor;	
				// The flag is stored inverted: an uploaded level gets 0 and a not-uploaded level
				// gets 1.
				if (currentLevel.lUploaded == true)
					ld.lUploaded = 0;
				else	
					ld.lUploaded = 1;
				// Zoom is parsed as a float and truncated, so "2.7" becomes 2.
				ld.lZoom = (int)UnityBuiltins.parseFloat(currentLevel.lZoom);	

				// split the string into an array of lines
				string[] temp1 = currentLevel.lWP.Split("\n"[0]);
				// Each "x@y" line becomes "x,y|", so "3@4\n5@6" gives "3,4|5,6|"; unlike the map
				// string, the waypoint string keeps its trailing pipe.
				string wayString = string.Empty;
				int counter = 0;
				for(int i = 0; i<temp1.Length; i++) {
					string[] temp_way = temp1[i].Split("@"[0]);
					wayString = wayString + temp_way[0]+","+temp_way[1]+"|";
					counter++;
				}
				ld.lWaypoints = wayString;
				
				// map elements
				string[] temp2 = currentLevel.lMAP.Split("\n"[0]);
				string mapString = string.Empty;
				int mcounter = 0;
				for(int j = 0; j<temp2.Length; j++) {
					string[] temp_map = temp2[j].Split("@"[0]);
					// Four fields are copied as they are; any other count puts "0 " (with its
					// space) in third place, so "a@b@c" becomes "a,b,0 ,c".
					if(temp_map.Length == 4) {
						mapString = mapString + temp_map[0]+","+temp_map[1]+","+temp_map[2]+","+temp_map[3]+"|";
					} else {
						mapString = mapString + temp_map[0]+","+temp_map[1]+",0 ,"+temp_map[2]+"|";
					}
					mcounter++;
				}
				// take off the last pipe if it exists
				if(mapString.Length>0 && mapString.Substring(mapString.Length-1,1)=="|") {
					mapString = mapString.Substring(0,mapString.Length-1);
				}
				ld.lMapElements = mapString;					

				GameManager.s3Levels.Insert(levelNum, ld);	
				ld = null;
				return true;
			}
			// Reached when the object has no LevelShell component; nothing is inserted.
			return null;
		}
		catch(Exception e) {
			Debug.Log("internal error! " + e.Message);
			return null;
		}
	}
	
	public static object read(string filename, int levelNum)
	{
		StreamReader sr = null;
		try
    	{
			sr = new StreamReader(Application.dataPath+"/"+filename);
			
			// Expected file layout: version, owner, serial, name, uploaded flag and zoom lines,
			// then BEGINWP, "x@y" lines, ENDWP, the waypoint count, BEGINMAP, map lines, ENDMAP,
			// and the map count. lID is always 0 here, whatever levelNum is.
			LevelDetails ld = new LevelDetails();
			ld.lID = 0;
	
			// read the header
			string line = sr.ReadLine();
			if (line != null)
				ld.lVersion = line;
			
			line = sr.ReadLine();
			if (line != null)
				ld.lOwner = line;
				
			line = sr.ReadLine();
			if (line != null)
				ld.lSerial = line;
				
			line = sr.ReadLine();
			if (line != null)
				ld.lName = line;
				
			line = sr.ReadLine();
			if (line != null)
				ld.lUploaded = UnityBuiltins.parseInt(line);
			
			line = sr.ReadLine();
			if (line != null)
				ld.lZoom = (int)UnityBuiltins.parseFloat(line);	

			// Stays null, not empty, when the line after the header is not BEGINWP.
			string wayString = null;
			int counter = 0;
			line = sr.ReadLine();	
			if (line != null) {	//is waypoint data present?
				if (line == "BEGINWP") {
				/*loop through all the waypoints adding them to the string*/
					wayString = string.Empty;
					counter = 0;
					// The loop also consumes the ENDWP line itself, so the next ReadLine lands on
					// the waypoint count.
					while (line != null && line != "ENDWP") {
						// read in waypoints, format is x@y
						line = sr.ReadLine();
						if (line != "ENDWP") {
							string[] temp = line.Split("@"[0]);
							wayString = wayString + temp[0]+","+temp[1]+"|";
							counter++;
						}
					}
				}
			}
			ld.lWaypoints = wayString;
			
			int num_w = 0;
			line = sr.ReadLine();	
			if (line != null) {	//is number of waypoints present?
				num_w = UnityBuiltins.parseInt(line);
			}

			string mapString = string.Empty;
			line = sr.ReadLine();	
			if (line != null) {	//is map data present?
				if (line == "BEGINMAP") {
				/*loop through all the map elements adding them to the string*/
					mapString = string.Empty;
					int  mcounter = 0;
					// Map lines use the same three- or four-field conversion as GOread; ENDMAP is
					// consumed so the following line is the map count.
					while (line != null && line != "ENDMAP") {
						// read in map elements, fields separated by @
						line = sr.ReadLine();
						if (line != "ENDMAP") {
							string[] temp = line.Split("@"[0]);
							if(temp.Length == 4) {
								mapString = mapString + temp[0]+","+temp[1]+","+temp[2]+","+temp[3]+"|";
							} else {
								mapString = mapString + temp[0]+","+temp[1]+",0 ,"+temp[2]+"|";
							}
							mcounter++;
						}
					}
				}
			}
			// take off the last pipe if it exists
			if(mapString.Length>0 && mapString.Substring(mapString.Length-1,1)=="|") {
				mapString = mapString.Substring(0,mapString.Length-1);
			}
			ld.lMapElements = mapString;
			
			int num_m = 0;
			line = sr.ReadLine();
			if (line != null)
				num_m = UnityBuiltins.parseInt(line);
			
			sr.Close ();
			sr = null;			
			
			// The level is accepted only when the declared waypoint count equals the lines
			// counted, for example 5 and 5; on a mismatch it returns null and nothing is inserted.
			if(num_w == counter) {
				ld.lFilename = filename;
				GameManager.s3Levels.Insert(levelNum, ld);	
				ld = null;
				return true;
			} else {
				ld = null;
				return null;
			}
		}
		catch(Exception e) {
			Debug.Log("internal error! " + e.Message);
			return null;
		}
		finally {
			// Closes the reader when an exception skipped the normal Close; after a normal close
			// sr is null, so it is not closed twice.
			if (sr != null) sr.Close();
		}
	}

	public static object wwwload (string data, string myLevels) {
	
		try {
		
			LevelDetails tmp = new LevelDetails();
	
			// Lines are read by fixed index. Indices 0 to 10 hold id, uploaded flag, version,
			// owner, serial, name, ban, zoom, color, rating and user rating, with no BEGINWP or
			// BEGINMAP markers.
			string[] sr = data.Split("\n"[0]);
			string line;
		
			if(sr.Length == 0) {
				GameManager.debugtext = GameManager.debugtext + "No data in string\n";
				return null;
			}
			
			
			if(data.Length > 0) {	
				GameManager.debugtext = GameManager.debugtext + "String Length: " + data.Length + "\n";
				
				// read the header
				tmp.lFilename = "web";
				
				line = sr[0];
				if (line != null)
					tmp.lID = UnityBuiltins.parseInt(line);
				
				line = sr[1];
				if (line != null)
					tmp.lUploaded = UnityBuiltins.parseInt(line);

				line = sr[2];
				if (line != null)
					tmp.lVersion = line;
				
				line = sr[3];
				if (line != null)
					tmp.lOwner = line;
					
				line = sr[4];
				if (line != null)
					tmp.lSerial = line;
					
				line = sr[5];
				if (line != null)
					tmp.lName = line;
					
				line = sr[6];
				if (line != null)
					tmp.lBan = line.Trim() == "true" || (line.Trim() != "false" && UnityBuiltins.parseInt(line) != 0);
			
				line = sr[7];
				if (line != null)
					tmp.lZoom = UnityBuiltins.parseInt(line);	

				line = sr[8];
				if (line != null)
					tmp.lColor = UnityBuiltins.parseInt(line);

				line = sr[9];
				if (line != null)
					tmp.lRating = UnityBuiltins.parseInt(line);
			
				line = sr[10];
				if (line != null)
					tmp.luserRating = UnityBuiltins.parseInt(line);
			
				string way = string.Empty;
				int cntr = 0;
				// The loop starts with line still holding sr[10] and reads from index 11 until a
				// line contains ENDWP. Using IndexOf also matches lines with a trailing carriage
				// return.
				while (line.IndexOf("ENDWP")==-1) {
					line = sr[11+cntr];
					if (line.IndexOf("ENDWP")==-1) {
						string[] temp_way = line.Split("@"[0]);
						way = way + temp_way[0]+","+temp_way[1]+"|";
						cntr++;
					}
				}
				tmp.lWaypoints = way;
			
				string map = string.Empty;
				int mcntr = 0;
				while (line.IndexOf("ENDMAP")==-1) {
					// Map lines follow the ENDWP line directly: with 2 waypoints at 11 and 12 and
					// ENDWP at 13, the first map line is sr[14], which is 12+cntr.
					line = sr[12+cntr+mcntr];
					if (line.IndexOf("ENDMAP")==-1) {
						string[] temp_map = line.Split("@"[0]);
						if(temp_map.Length == 4) {
							map = map + temp_map[0]+","+temp_map[1]+","+temp_map[2]+","+temp_map[3]+"|";
						} else {
							map = map + temp_map[0]+","+temp_map[1]+",0 ,"+temp_map[2]+"|";
						}
						mcntr++;
					}
				}
				// take off the last pipe if it exists
				if(map.Length>0 && map.Substring(map.Length-1,1)=="|") {
					map = map.Substring(0,map.Length-1);
				}
				tmp.lMapElements = map;

				// a personal level
				if(myLevels == "yes") 
					tmp.lFav = 0;
				// not a personal level, check that its not your own level
				else if(myLevels == "no" && tmp.lSerial != PlayerPrefs.GetString("userid"))
					tmp.lFav = 1;
				
				// Appended at the end of the list instead of at a given level index.
				GameManager.s3Levels.Insert(GameManager.s3Levels.Count, tmp);	

				return true;
				
			} else {
				print("No data found in www.data");
				GameManager.debugtext = GameManager.debugtext + "No data found in www.data\n";
				return null;
			}
		
		} catch(Exception e) {
			Debug.Log("internal error! " + e.Message);
			GameManager.debugtext = GameManager.debugtext + "internal error!\n";
			return null;
		} 
	
	}
	
	public static object wwwloadcopy (string data, string myLevels) {
	
		try {
		
			LevelDetails tmp = new LevelDetails();
	
			string[] sr = data.Split("\n"[0]);
			string line;
		
			if(sr.Length == 0) {
				GameManager.debugtext = GameManager.debugtext + "No data in string\n";
				return null;
			}
			
			if(data.Length > 0) {	
				GameManager.debugtext = GameManager.debugtext + "String Length: " + data.Length + "\n";
				
				// read the header
				tmp.lFilename = "web";
				
				tmp.lColor = 0;
				tmp.lBan = false;
				
				line = sr[0];
				if (line != null)
					tmp.lID = UnityBuiltins.parseInt(line);
				
				line = sr[1];
				if (line != null)
					tmp.lUploaded = UnityBuiltins.parseInt(line);
				
				// downloads
				GameManager.temp_downloads = sr[2];
				// date
				GameManager.temp_date = sr[3];

				line = sr[4];
				if (line != null)
					tmp.lVersion = line;
				
				line = sr[5];
				if (line != null)
					tmp.lOwner = line;
					
				line = sr[6];
				if (line != null)
					tmp.lSerial = line;
					
				line = sr[7];
				if (line != null)
					tmp.lName = line;
					
				line = sr[8];
			
				line = sr[9];
				if (line != null)
					tmp.lZoom = (int)UnityBuiltins.parseFloat(line);	

				// check for BEGINWP
				string way = null;
				int cntr = 0;
				line = sr[10];
				// If sr[10] lacks BEGINWP, way stays null and cntr stays 0.
				if (line.IndexOf("BEGINWP")>-1) {
					GameManager.debugtext = GameManager.debugtext + "BEGINWP\n";
					way = string.Empty;
					cntr = 0;
					while (line.IndexOf("ENDWP")==-1) {
						line = sr[11+cntr];
						if (line.IndexOf("ENDWP")==-1) {
							string[] temp_way = line.Split("@"[0]);
							way = way + temp_way[0]+","+temp_way[1]+"|";
							cntr++;
						}
					}
				}
				tmp.lWaypoints = way;
				
				// get number of WP
				int num_wp = 0;
				// With 2 waypoints at 11 and 12 and ENDWP at 13, the count sits at 14, which is
				// 12+cntr.
				line = sr[12+cntr];
				if (line != null)
					num_wp = UnityBuiltins.parseInt(line);
					
				GameManager.debugtext = GameManager.debugtext + "Num waypoints "+line+" = "+cntr+"\n";
				
				// check for BEGINMAP
				string map = string.Empty;
				int mcntr = 0;
				// BEGINMAP is at 13+cntr and map lines start one line later. With cntr 2 and 3 map
				// lines at 16 to 18, ENDMAP is at 19 and the count is at 15+2+3=20.
				line = sr[13+cntr];
				if (line.IndexOf("BEGINMAP")>-1) {
					GameManager.debugtext = GameManager.debugtext + "BEGINMAP\n";
				
					map = string.Empty;
					mcntr = 0;
					while (line.IndexOf("ENDMAP")==-1) {
						line = sr[14+cntr+mcntr];
						if (line.IndexOf("ENDMAP")==-1) {
							string[] temp_map = line.Split("@"[0]);
							if(temp_map.Length == 4) {
								map = map + temp_map[0]+","+temp_map[1]+","+temp_map[2]+","+temp_map[3]+"|";
							} else {
								map = map + temp_map[0]+","+temp_map[1]+",0 ,"+temp_map[2]+"|";
							}
							mcntr++;
						}
					}
				}
				// take off the last pipe if it exists
				if(map.Length>0 && map.Substring(map.Length-1,1)=="|") {
					map = map.Substring(0,map.Length-1);
				}
				tmp.lMapElements = map;
				
				// get number of MAP
				int num_map = 0;
				line = sr[15+cntr+mcntr];
				if (line != null)
					num_map = UnityBuiltins.parseInt(line);
					
				GameManager.debugtext = GameManager.debugtext + "Num mapelements "+line+" = "+mcntr+"\n";
				
				// a personal level
				if(myLevels == "yes") {
					if(tmp.lSerial != PlayerPrefs.GetString("userid")) {
						tmp.lFav = 1; // favourite it
					} else {
						tmp.lFav = 2; // ignore it - you own this file
					}
				}
				// not a personal level, check that its not your own level
				else if(myLevels == "no" && tmp.lSerial != PlayerPrefs.GetString("userid")) {
					tmp.lFav = 0; // you don't own this file
				}

				// check the number of waypoints
				if(num_wp == cntr) {
					GameManager.s3Levels.Insert(GameManager.s3Levels.Count, tmp);	
					return true;
				} else {
					Debug.Log("waypoint counter incorrect!");
					GameManager.debugtext = GameManager.debugtext + "waypoint counter incorrect!\n";
					return null;
				}
				
			} else {
				print("No data found in www.data");
				GameManager.debugtext = GameManager.debugtext + "No data found in www.data\n";
				return null;
			}
		
		} catch(Exception e) {
			Debug.Log("internal error! " + e.Message);
			GameManager.debugtext = GameManager.debugtext + "internal error!\n";
			return null;
		} 
	
	}


    public static string Encrypt(string data)
    {
        // Null or empty input yields an empty string, and Decrypt maps that back to an empty
        // string.
        if (String.IsNullOrEmpty(data))
            return String.Empty;


        System.Security.Cryptography.Rijndael enc = System.Security.Cryptography.Rijndael.Create();
        enc.Padding = PaddingMode.PKCS7;
        enc.IV = Encoding.ASCII.GetBytes(k1);
        enc.Key = Encoding.ASCII.GetBytes(k2);
        //We are encrypting only the data..
        byte[] dataByteArray = Encoding.Unicode.GetBytes(data);
        // Memory Stream object are created to hold the data
        MemoryStream encryptedStream = new MemoryStream();
        // Create a Crypto Stream that encrypts the data
        CryptoStream objCryptoStream = new CryptoStream(encryptedStream, enc.CreateEncryptor(), CryptoStreamMode.Write);
        objCryptoStream.Write(dataByteArray, 0, dataByteArray.Length);
        // FlushFinalBlock writes the padded last block; the stream must be flushed before ToArray
        // reads the result, or the output is short.
        objCryptoStream.FlushFinalBlock();
        objCryptoStream.Close();


        byte[] tmp = encryptedStream.ToArray();
        encryptedStream.Close();
        encryptedStream = null;
        objCryptoStream = null;
        return Convert.ToBase64String(tmp);
    }

    public static string Decrypt(string data)
    {
        if (string.IsNullOrEmpty(data))

            return String.Empty;

        // Text that is not valid Base64 makes FromBase64String throw a FormatException to the
        // caller.
        byte[] dataByteArray = Convert.FromBase64String(data);

        // Input decoding to fewer than 8 bytes is rejected; any Encrypt output is at least 16
        // bytes.
        if (dataByteArray.Length < 8)
            throw new ArgumentException("Invalid input data");


        Rijndael enc = Rijndael.Create();
        enc.Padding = PaddingMode.PKCS7;
        enc.IV = Encoding.ASCII.GetBytes(k1);
        enc.Key = Encoding.ASCII.GetBytes(k2);


        MemoryStream decryptedStream = new MemoryStream();
        CryptoStream objCryptoStream = new CryptoStream(decryptedStream, enc.CreateDecryptor(), CryptoStreamMode.Write);
        objCryptoStream.Write(dataByteArray, 0, dataByteArray.Length);
        // Bytes from a different key or IV, or corrupted bytes, usually fail the PKCS7 padding
        // check here and throw a CryptographicException.
        objCryptoStream.FlushFinalBlock();
        objCryptoStream.Close();


        byte[] tmp = decryptedStream.ToArray();
        decryptedStream.Close();
        decryptedStream = null;
        objCryptoStream = null;
        return Encoding.Unicode.GetString(tmp);

    }

}
