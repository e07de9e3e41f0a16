using System;
using UnityEngine;
using System.Collections;
using SimpleJSON;
using WelreVik;
using System.Collections.Generic;
using System.IO;
using P31RestKit;

public class LabyrinthLevelManager : Singleton<LabyrinthLevelManager> {

	private const string _manifestUrlKey = "LabyrinthLevelManagerUrl";
	private const string _lastUpdateKey = "LabyrinthLevelLastUpdate";

	private const string _persistenDataSubPath = "/Labyrinth/";

	private string _manifestUrl;
	
	private LabyrinthLevelManager()
	{
		_manifestUrl = LocalizationManager.Instance.GetUrlForKey(_manifestUrlKey);
	}

	/// <summary>
	/// Starts the check on this object's coroutine runner and returns at once. The callback
	/// receives false when there is no URL, on a request error, or when the manifest is unchanged;
	/// after a new manifest it is called once, when the downloads end, with true if any level was saved.
	/// </summary>
	public void CheckIfNewAsync(float timeout, Action<bool> callback)
	{
		StartCoroutine( CheckForNewManifest(timeout, callback) );
	}
	
	IEnumerator CheckForNewManifest(float timeout, Action<bool> callback)
	{
		if(string.IsNullOrEmpty(_manifestUrl))
		{
			if(callback != null)
			{
				callback(false);	
			}
			
			yield break;
		}
		
		using (WWW request = new WWW(_manifestUrl))
		{
			yield return request;
			
			if(request.error == null)
			{				
				JSONNode jsonNode = JSON.Parse(request.text);
				
				var manifest = ParseManifestData(jsonNode);
				
				var lastUpdate = PlayerPrefs.GetString( _lastUpdateKey );
				
				// Any difference from the stored LastUpdate, including a first run with no stored
				// value, triggers a full refresh.
				if(!lastUpdate.Equals( manifest.LastUpdate ))
				{
					EnsurePersistentDataFolderExists();
					// Deletes old level files before the downloads start, so cached levels are
					// gone even if a download later fails.
					ClearPersistentStorage();
					
					// The downloads run concurrently; each one counts the files it saved, and the
					// check waits for all of them before it goes on.
					var saved = 0;
					var downloads = new List<Coroutine>();
					foreach(var file in manifest.Files)
					{
						downloads.Add( StartCoroutine( DownloadNewFile(file, ok => { if(ok) saved++; }) ) );
					}
					foreach(var download in downloads)
					{
						yield return download;
					}
					
					// Saved only once every file is written, so failed downloads are retried on
					// the next check.
					if(saved == downloads.Count)
					{
						PlayerPrefs.SetString( _lastUpdateKey, manifest.LastUpdate );
					}
					
					if(callback != null)
					{
						callback(saved > 0);
					}
				}
				else if(callback != null)
				{
					callback(false);
				}
			}
			else
			{
				if(callback != null)
				{
					callback(false);
				}
				
				yield break;
			}
		}
	}

	private void EnsurePersistentDataFolderExists()
	{
		var path = GetPersistentDataPath();
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
	}
		
	private string GetPersistentDataPath()
	{
		return Application.persistentDataPath + _persistenDataSubPath;
	}
	
	private void ClearPersistentStorage()
	{
		var levelFiles = Directory.GetFiles( GetPersistentDataPath() );
		foreach(var file in levelFiles)
		{
			File.Delete(file);
		}
	}

	IEnumerator DownloadNewFile(string url, Action<bool> callback)
	{
		using (WWW request = new WWW(url))
		{
			yield return request;
			
			if(request.error == null)
			{
				var fileName = GetFileName(url);
				SaveLevelFile(fileName, request.text);
				if(callback != null)
				{
					callback(true);
				}
			}
			else
			{
				if(callback != null)
				{
					callback(false);
				}
				
				yield break;
			}
		}
	}
	
	private void SaveLevelFile(string fileName, string content)
	{
		// Normalises the base path to end with a separator so the prefix test below cannot match a
		// sibling folder with a longer name.
		var basePath = Path.GetFullPath(GetPersistentDataPath());
		if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			basePath += Path.DirectorySeparatorChar;
		}
		var savePath = Path.GetFullPath(Path.Combine(basePath, fileName));
		// Skips names that resolve outside the level folder, or to the folder itself, such as
		// names containing "..".
		if(!savePath.StartsWith(basePath, StringComparison.Ordinal) || savePath.Length == basePath.Length)
		{
			return;
		}
		File.WriteAllText(savePath, content);
	}
	
	/// <summary>
	/// Returns the text after the last slash. With no slash it returns the whole URL, and a
	/// trailing slash gives an empty string.
	/// </summary>
	private string GetFileName( string url )
	{
		var index = url.LastIndexOf('/');
		return url.Substring(index + 1, url.Length - index - 1);
	}
	
	#region Parsing
	
	class LabyrinthManifest
	{
		public string LastUpdate {get; set;}
		
		public List<string> Files {get; set;}
	}
	
	LabyrinthManifest ParseManifestData(JSONNode node)
	{
		return new LabyrinthManifest()
		{
			LastUpdate = (string)node["LastUpdate"],
			Files = ParseFiles(node)
		};
	}
	
	List<string> ParseFiles(JSONNode node)
	{
		var fileList = new List<string>();
		
		// A missing "Files" key is expected to yield no children, which gives an empty list.
		foreach(JSONNode file in node["Files"].Childs)
		{
			fileList.Add((string)file);
		}
		
		return fileList;
	}
	
	#endregion
}
