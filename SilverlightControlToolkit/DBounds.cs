/*
 * Holds a rectangle's left and top position and its width and height as doubles. StackPanel reads
 * Width or Height from GetItemBounds results to advance its offset.
 */
#pragma warning disable 1701
using System.Silverlight;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using Sys;
using Sys.Net;
using Sys.Serialization;
using Sys.Timers;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;

namespace SilverlightControlToolkit
{
	public class DBounds
	{
		public double Width;
		public double Height;
		public double Left;
		public double Top;
		
		public DBounds()
		{
		}
	}
}
#pragma warning restore 1701
