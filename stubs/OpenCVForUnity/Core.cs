// Stand-in for OpenCV for Unity's Mat, CvType, MatOfKeyPoint, MatOfDMatch, DMatch and Utils.texture2DToMat (Enox Software
// plug-in, not in the repo): each hands on to OpenCvSharp4's Mat, KeyPoint and DMatch (native OpenCV).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace OpenCVForUnity
{
	public static class CvType
	{
		public static readonly int CV_8UC3 = (int)OpenCvSharp.MatType.CV_8UC3;
	}

	public class Mat
	{
		internal readonly OpenCvSharp.Mat m;
		public Mat() { m = new OpenCvSharp.Mat(); }
		public Mat(int rows, int cols, int type) { m = new OpenCvSharp.Mat(rows, cols, (OpenCvSharp.MatType)type); }
		public void Dispose() { m.Dispose(); }
	}

	public class MatOfKeyPoint : Mat
	{
		internal OpenCvSharp.KeyPoint[] points = new OpenCvSharp.KeyPoint[0];
	}

	public class MatOfDMatch : Mat
	{
		internal OpenCvSharp.DMatch[] matches = new OpenCvSharp.DMatch[0];
		public List<DMatch> toList() => matches.Select(d => new DMatch { distance = d.Distance }).ToList();
	}

	public class DMatch
	{
		public float distance;
	}

	public static class Utils
	{
		// Copies the texture's pixels into the Mat (top row first, as OpenCV keeps images; Unity keeps them bottom-up),
		// in the Mat's channel order RGB(A) or grey.
		public static void texture2DToMat(Texture2D texture, Mat mat)
		{
			OpenCvSharp.Mat m = mat.m;
			if (m.Rows != texture.height || m.Cols != texture.width) throw new ArgumentException("The Mat object has to be of the same size as the texture.");
			int ch = m.Channels(), w = texture.width, h = texture.height;
			Color32[] px = texture.GetPixels32();
			byte[] bytes = new byte[w * h * ch];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = px[(h - 1 - y) * w + x];
					int i = (y * w + x) * ch;
					if (ch == 1) { bytes[i] = (byte)((c.r * 299 + c.g * 587 + c.b * 114) / 1000); continue; }
					bytes[i] = c.r; bytes[i + 1] = c.g; bytes[i + 2] = c.b;
					if (ch == 4) bytes[i + 3] = c.a;
				}
			Marshal.Copy(bytes, 0, m.Data, bytes.Length);
		}
	}
}
