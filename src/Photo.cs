/*
 * Converts a photo's date, name and path to and from a JSON object, keeping the date as a
 * file-time count written as a decimal string.
 */
using UnityEngine;
using System;
using System.IO;
using SimpleJSON;

public class Photo {
	public DateTime CreationDate;
	public string Name;
	public string Path;
	public Texture2D PhotoTexture = null;

	public static Photo FromJSON( JSONNode node ) {
		Photo photo = new Photo();
		// The date must be a decimal string, because long.Parse throws on anything else.
		photo.CreationDate = DateTime.FromFileTime( long.Parse( node["creationDate"] ) );
		photo.Name = node["name"];
		photo.Path = node["path"];

		return photo;
	}

	public JSONClass ToJSON() {
		JSONClass d = new JSONClass();
		d.Add( "creationDate", new JSONData( this.CreationDate.ToFileTime().ToString() ) );
		d.Add( "name", new JSONData( this.Name ) );
		d.Add( "path", new JSONData( this.Path ) );
		return d;
	}
}
