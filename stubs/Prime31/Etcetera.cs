// Stand-in for Prime31's Etcetera plug-in (Android EtceteraAndroid/EtceteraAndroidManager,
// AbstractManager; not in the repo). Device calls are recorded in EtceteraLog; the camera roll/gallery is the folder
// <Application.persistentDataPath>/CameraRoll; the photo picker hands back the file named by env GAME_PICKER_IMAGE
// (its success event with that path), raises its cancel event when the setting is empty, and (Android) its failed event when
// the named file is missing or not an image.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
    // What the device was asked, for inspection by the host and tests.
    public static class EtceteraLog
    {
        public static readonly List<string> Calls = new List<string>();        // "method arg1 arg2..."
        public static string CameraRollPath => Path.Combine(Application.persistentDataPath, "CameraRoll");
        internal static void Record(string method, params object[] args) => Calls.Add(method + (args.Length > 0 ? " " + string.Join(" ", args) : ""));

        internal static bool SaveToCameraRoll(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return false;
            Directory.CreateDirectory(CameraRollPath);
            string dest = Path.Combine(CameraRollPath, Path.GetFileName(filePath));
            for (int i = 1; File.Exists(dest); i++)
                dest = Path.Combine(CameraRollPath, Path.GetFileNameWithoutExtension(filePath) + "_" + i + Path.GetExtension(filePath));
            File.Copy(filePath, dest);
            return true;
        }

        // The picked file, or null when the setting names none (the user cancelled).
        internal static string PickerImage()
        {
            string p = Environment.GetEnvironmentVariable("GAME_PICKER_IMAGE");
            return !string.IsNullOrEmpty(p) && File.Exists(p) ? Path.GetFullPath(p) : null;
        }
    }

    // Base of the Prime31 managers: createThreadingCallbackHelper makes the object that runs queued callbacks on the main thread.
    public class AbstractManager : MonoBehaviour
    {
        static readonly Queue<Action> pending = new Queue<Action>();
        static AbstractManager helper;

        public static void createThreadingCallbackHelper()
        {
            EtceteraLog.Record("createThreadingCallbackHelper");
            if (helper) return;
            var go = new GameObject("prime31ThreadingCallbackHelper");
            DontDestroyOnLoad(go);
            helper = go.AddComponent<AbstractManager>();
        }

        // Runs a callback on the next frame through the helper (created when needed), as the device callbacks arrive.
        internal static void Post(Action a)
        {
            lock (pending) pending.Enqueue(a);
            if (!helper) createThreadingCallbackHelper();
        }

        void Update()
        {
            while (true)
            {
                Action a;
                lock (pending) { if (pending.Count == 0) return; a = pending.Dequeue(); }
                a();
            }
        }
    }

    // Android binding.
    public static class EtceteraAndroid
    {
        public static Texture2D textureFromFileAtPath(string filePath)
        {
            EtceteraLog.Record("textureFromFileAtPath", filePath);
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return null;
            var tex = new Texture2D(1, 1);
            return tex.LoadImage(File.ReadAllBytes(filePath)) ? tex : null;
        }

        public static bool saveImageToGallery(string pathToPhoto, string title)
        {
            EtceteraLog.Record("saveImageToGallery", pathToPhoto, title);
            return EtceteraLog.SaveToCameraRoll(pathToPhoto);
        }

        public static void promptForPictureFromAlbum(string name)
        {
            EtceteraLog.Record("promptForPictureFromAlbum", name);
            string named = Environment.GetEnvironmentVariable("GAME_PICKER_IMAGE"), picked = EtceteraLog.PickerImage();
            AbstractManager.Post(() =>
            {
                if (string.IsNullOrEmpty(named)) EtceteraAndroidManager.RaiseAlbumCancelled();
                else if (picked == null || !new Texture2D(1, 1).LoadImage(File.ReadAllBytes(picked))) EtceteraAndroidManager.RaiseAlbumFailed("cannot read image " + named);
                else EtceteraAndroidManager.RaiseAlbumChosen(picked);
            });
        }
    }

    public class EtceteraAndroidManager : AbstractManager
    {
        public static event Action<string> albumChooserSucceededEvent;
        public static event Action albumChooserCancelledEvent;
        public static event Action<string> albumChooserFailedEvent;

        internal static void RaiseAlbumChosen(string path) => albumChooserSucceededEvent?.Invoke(path);
        internal static void RaiseAlbumCancelled() => albumChooserCancelledEvent?.Invoke();
        internal static void RaiseAlbumFailed(string error) => albumChooserFailedEvent?.Invoke(error);
    }
}
