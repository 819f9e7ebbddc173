/*
 * A serializable pixel size that keeps height and width and prints itself as width by height.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.UtilsFolder
{
	[Serializable]
	[DataContract]
	public class ImageSize
	{
		public ImageSize(int height, int width)
		{
			Height = height;
			Width = width;
		}

		[DataMember]
		public int Height { get; set;}

		[DataMember]
		public int Width { get; set;}

		public override string ToString()
		{
			// Width comes first even though the constructor takes height first, so new
			// ImageSize(400, 800) prints "800x400".
			return Width + "x" + Height;
		}
	}
}
