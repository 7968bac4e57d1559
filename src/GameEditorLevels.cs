/*
 * Lists level names by reading the level folder, relative to the working directory, stripping the
 * folder prefix and ".txt", and skipping any name containing "meta".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GameEditorLevels{
	public GameEditorLevels(){}
	public static List<string> listLevels(){
		List<string> levels = new List<string>();
		string pathTarget = "Assets/Resources/levels/newlevels/";
		string[] paths = Directory.GetFiles(pathTarget);
		foreach (string path in paths){
			string split = path.Replace(pathTarget,string.Empty);
			split = split.Replace(".txt",string.Empty);
			// "cave.txt.meta" becomes "cave.meta" and is skipped.
			if (split.Contains("meta")){
				continue;
			}
			levels.Add(split);
		}
		return levels;
	}
}
