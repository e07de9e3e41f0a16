/*
 * Downloads a URL in a coroutine and caches the response body under the app's persistent data
 * path. The file is rewritten only when the response's last-modified header differs from the value
 * saved in StateManager under the given key. GetContent reads the cached file back and returns an
 * empty string when it is absent.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WebContentDownload : Singleton<WebContentDownload>
{
	protected WebContentDownload () {}

	public void DownloadContent(string _contentURL, string _storageName, string _modifiedKey, string _modifiedKeyCamel, string _stateKey)
	{
		StartCoroutine(InitDownload(_contentURL, _storageName, _modifiedKey, _modifiedKeyCamel, _stateKey));
	}

	public string GetContent(string _storageName)
	{
		// The storage name is appended with no separator, so it must carry its own leading path
		// separator.
		var path = Application.persistentDataPath+_storageName;
		string contents = string.Empty;
		if (System.IO.File.Exists(path))
		{
			contents = File.ReadAllText(path);
		}

		return contents;
	}

	IEnumerator InitDownload(string _contentURL, string _storageName, string _modifiedKey, string _modifiedKeyCamel, string _stateKey)
    {
        string lastModifiedDateWeb = string.Empty;
        WWW wwwUrl = new WWW(_contentURL);
        // WWW is polled once per frame until done, and the whole body is fetched even when the
        // cached copy is kept.
        while (!wwwUrl.isDone)
            yield return null;

		// A missing header leaves the out value null, which is what sends the lookup on to the
		// second spelling of the key.
		wwwUrl.responseHeaders.TryGetValue(_modifiedKey, out lastModifiedDateWeb);

        if(lastModifiedDateWeb == null)
        {
            wwwUrl.responseHeaders.TryGetValue(_modifiedKeyCamel, out lastModifiedDateWeb);
        }

		string lastModifiedDateLocal = Singleton<StateManager>.Instance.GetString(_stateKey);

		if(lastModifiedDateWeb != null)
		{
			if(lastModifiedDateWeb != lastModifiedDateLocal)
			{
				
				var path = Application.persistentDataPath+_storageName;
                System.IO.File.WriteAllBytes(path, wwwUrl.bytes);

				// The new header value is saved only after the file is written, so the next run
				// compares against the stored copy.
				Singleton<StateManager>.Instance.SetString(_stateKey, lastModifiedDateWeb);
				Singleton<StateManager>.Instance.Save();
            } else {Debug.Log("The dates are currently equal, we should not store a new file");}
        }else{Debug.Log("Could not find the POLICYLASTUPDATED response header value");}
        wwwUrl.Dispose();
    }
}
