using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;
using Prime31;

/// <summary>
/// Carries the captured photo from the camera screen to the edit screen, and keeps the photo book:
/// PNG files under persistentDataPath listed in an index file, so the book survives a restart.
/// </summary>
public class PhotoBookManager : Singleton<PhotoBookManager>
{
	protected PhotoBookManager() { }

	public Texture2D CapturedPhoto { get; set; }
	public bool CapturedPhotoInverted { get; set; }
	public bool SavedToCameraRoll { get; set; }

	private static string PhotoFolder { get { return Path.Combine(Application.persistentDataPath, "Photos"); } }
	private static string IndexPath { get { return Path.Combine(PhotoFolder, "photobook.json"); } }

	/// <summary>
	/// A fresh list on every call, newest first; callers may clear it.
	/// </summary>
	public List<Photo> GetPhotos()
	{
		List<Photo> photos = new List<Photo>();
		if (File.Exists(IndexPath))
		{
			foreach (JSONNode node in JSON.Parse(File.ReadAllText(IndexPath)).Childs)
			{
				photos.Add(Photo.FromJSON(node));
			}
		}
		return photos;
	}

	/// <summary>
	/// Names the photo after its creation time; the file is written when it is saved.
	/// </summary>
	public Photo CreatePhotoFromTexture(Texture2D texture)
	{
		Photo photo = new Photo();
		photo.CreationDate = DateTime.Now;
		photo.Name = "photo_" + photo.CreationDate.ToString("yyyyMMdd_HHmmss_fff");
		photo.Path = Path.Combine(PhotoFolder, photo.Name + ".png");
		photo.PhotoTexture = texture;
		return photo;
	}

	public void SavePhoto(Photo photo)
	{
		WriteFile(photo);
		List<Photo> photos = GetPhotos();
		photos.RemoveAll(p => p.Path == photo.Path);
		photos.Insert(0, photo);
		WriteIndex(photos);
	}

	public void DeletePhoto(Photo photo)
	{
		List<Photo> photos = GetPhotos();
		photos.RemoveAll(p => p.Path == photo.Path);
		WriteIndex(photos);
		if (File.Exists(photo.Path))
		{
			File.Delete(photo.Path);
		}
	}

	/// <summary>
	/// A new photo is written to disk first; one from the book is already there.
	/// </summary>
	public void SaveToCameraRoll(Photo photo)
	{
		WriteFile(photo);
		EtceteraAndroid.saveImageToGallery(photo.Path, photo.Name);
	}

	private void WriteFile(Photo photo)
	{
		if (photo.PhotoTexture == null) return;
		Directory.CreateDirectory(PhotoFolder);
		File.WriteAllBytes(photo.Path, photo.PhotoTexture.EncodeToPNG());
	}

	private void WriteIndex(List<Photo> photos)
	{
		JSONArray list = new JSONArray();
		foreach (Photo p in photos)
		{
			list.Add(p.ToJSON());
		}
		Directory.CreateDirectory(PhotoFolder);
		File.WriteAllText(IndexPath, list.ToString());
	}
}
