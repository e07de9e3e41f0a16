// Stand-in for OpenCV for Unity's FeatureDetector, DescriptorExtractor and DescriptorMatcher (Enox Software plug-in, not in
// the repo): the type codes the scripts use (ORB, brute-force Hamming) hand on to OpenCvSharp4's ORB and BFMatcher.
using System;

namespace OpenCVForUnity
{
	public class FeatureDetector
	{
		public const int ORB = 5;
		readonly OpenCvSharp.Feature2D feature;
		FeatureDetector(OpenCvSharp.Feature2D f) { feature = f; }
		public static FeatureDetector create(int detectorType) =>
			detectorType == ORB ? new FeatureDetector(OpenCvSharp.ORB.Create()) : throw new ArgumentException("feature detector type " + detectorType + " is not available");
		public void detect(Mat image, MatOfKeyPoint keypoints) { keypoints.points = feature.Detect(image.m); }
	}

	public class DescriptorExtractor
	{
		public const int ORB = 3;
		readonly OpenCvSharp.Feature2D feature;
		DescriptorExtractor(OpenCvSharp.Feature2D f) { feature = f; }
		public static DescriptorExtractor create(int extractorType) =>
			extractorType == ORB ? new DescriptorExtractor(OpenCvSharp.ORB.Create()) : throw new ArgumentException("descriptor extractor type " + extractorType + " is not available");
		// Keypoints with no descriptor are dropped from the list, as OpenCV does.
		public void compute(Mat image, MatOfKeyPoint keypoints, Mat descriptors)
		{
			OpenCvSharp.KeyPoint[] points = keypoints.points;
			feature.Compute(image.m, ref points, descriptors.m);
			keypoints.points = points;
		}
	}

	public class DescriptorMatcher
	{
		public const int BRUTEFORCE_HAMMING = 4, BRUTEFORCE_HAMMINGLUT = 5;
		readonly OpenCvSharp.BFMatcher matcher;
		DescriptorMatcher(OpenCvSharp.BFMatcher m) { matcher = m; }
		public static DescriptorMatcher create(int matcherType) =>
			matcherType is BRUTEFORCE_HAMMING or BRUTEFORCE_HAMMINGLUT ? new DescriptorMatcher(new OpenCvSharp.BFMatcher(OpenCvSharp.NormTypes.Hamming))
			: throw new ArgumentException("descriptor matcher type " + matcherType + " is not available");
		// The nearest train descriptor for each query descriptor.
		public void match(Mat queryDescriptors, Mat trainDescriptors, MatOfDMatch matches)
		{
			matches.matches = matcher.Match(queryDescriptors.m, trainDescriptors.m);
		}
	}
}
