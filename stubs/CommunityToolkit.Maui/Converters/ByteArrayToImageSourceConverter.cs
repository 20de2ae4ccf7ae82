// Stand-in for CommunityToolkit.Maui (byte array to image converter): only the members this app
// calls.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class ByteArrayToImageSourceConverter
{
	public ImageSource ConvertFrom(byte[] value, CultureInfo culture = null)
	{
		if (value == null)
			return null;
		return ImageSource.FromStream(() => new MemoryStream(value));
	}
}
