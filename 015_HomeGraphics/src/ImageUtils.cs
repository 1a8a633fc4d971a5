using System;
using System.IO;
using System.Drawing;

namespace Home.Graphics
{
	public class ImageUtils
	{
		/// <summary>
		/// Load an image from the given file path, unlocking the file
		///  when it is finished...
		/// </summary>
		/// <param name="filePath">Disk path to the image file</param>
		/// <returns>An Image object represeting the file path; throws if the load failed</returns>
		public static Image LoadImage( string filePath )
		{
			try
			{
				// convert the file contents to an image
				byte[] fileData = null;
				// The file is copied whole into memory and closed, so the returned Image is
				// decoded from a MemoryStream and never holds a lock on the file.
				using ( FileStream fs = new FileStream( filePath, System.IO.FileMode.Open, FileAccess.Read ) )
				{
					fileData = new byte[fs.Length];
					// A single Read is assumed to fill the buffer; the length cast to int limits
					// this to files under 2 GB.
					fs.Read( fileData, 0, (int)fs.Length );
					fs.Close();
				}
				return Image.FromStream( new MemoryStream( fileData ) );
			}
			catch ( Exception e )
			{
				// The original exception type and stack trace are replaced by a plain Exception
				// carrying only the message.
				throw new Exception( "Failed to load image: " + e.Message );
			}
		}

		/// <summary>
		/// Used as the delegate for:
		/// System.Drawing.Image.GetThumbnailImageAbort() for the
		///  Image.GetThumbnailImage() function
		/// </summary>
		/// <returns>false so that we don't abort</returns>
		private static bool ThumbnailCallback()
		{
			return false;
		}

		/// <summary>
		/// Resize an image to the given size, removing whatever aspect ratio constraints
		///  the original image might have had...
		/// </summary>
		/// <param name="imageToScale">An image to scale.</param>
		/// <param name="size">The size you'd like ther image to be at.</param>
		public static Image ResizeImage( Image imageToScale, Size size )
		{
			Image.GetThumbnailImageAbort myCallback =
				new Image.GetThumbnailImageAbort( ThumbnailCallback );
			// Copying into a Bitmap first lets any Image source be scaled the same way.
			Bitmap imgTemp = new Bitmap( imageToScale );
			// Width and height are used exactly as given, so the aspect ratio is not kept; a
			// 200x100 image asked for 50x50 comes out squashed.
			return imgTemp.GetThumbnailImage( size.Width, size.Height, myCallback, new IntPtr() );
		}
	}
}
