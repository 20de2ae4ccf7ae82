/*
 * Builds a horizontal row that pairs a DataText, showing a prefix and a name, with a Label used as
 * a colour swatch whose background is the chosen colour. Most properties forward to the DataText
 * or size the swatch against Controls.RowWidth. Row taps and the DataText's Clicked share one
 * handler, which raises Clicked only while the row is enabled.
 */
using Microsoft.Maui.Graphics;

namespace FennoVan;

public class DataColor : StackLayout
{
	private DataText DataName;
	private Label ColorLabel;
	private TextSizes _TextSize;

	// Define Clicked event

	public delegate void EventHandler(object sender, EventArgs e);
	public event EventHandler Clicked;
	
	public DataColor()
	{
		DataName = new();
		ColorLabel = new()
		{
			// Need this to make Label justified in StackLayout
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start,
			VerticalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Center
		};
		Controls.SetControl(ColorLabel, "", TextSizes.TextBody);
		// Until SetProperties supplies a colour, the swatch takes the page background and so
		// blends into the page.
		SetColors(App.Colors.PageBackground);
		// Assigned after SetControl, so the page's text size replaces the TextBody size for both
		// children.
		TextSize = Controls.PageTextSize;

		Orientation = StackOrientation.Horizontal;

		// Need this to make StackLayout fit on Label
		HorizontalOptions = LayoutOptions.Start;
		VerticalOptions = LayoutOptions.Center;

		DataName.Clicked += DataColor_Clicked;
		
		Children.Add(DataName);
		Children.Add(ColorLabel);
		
		var TapGestureRecognizer = new TapGestureRecognizer();
		TapGestureRecognizer.Tapped += DataColor_Clicked;
		GestureRecognizers.Add(TapGestureRecognizer);
	}

	public string Prefix
	{
		get
		{
			return DataName.Prefix;
		}
		set
		{
			DataName.Prefix = value;
		}
	}

	public new string Text
	{
		get
		{
			return DataName.Text;
		}
		set
		{
			DataName.Text = value;
		}
	}

	public TextSizes TextSize
	{
		get
		{
			return _TextSize;
		}
		set
		{
			_TextSize = value;
			DataName.TextSize = value;
			ColorLabel.FontSize = Controls.GetTextSize(value);
		}
	}

	public double WidthPercent
	{
		get
		{
			return DataName.WidthPercent;
		}

		set
		{
			// Zero or negative widths are ignored, and the previous width stays.
			if (value > 0)
			{
				DataName.WidthPercent = value;
			}
		}
	}

	public double PrefixWidthPercent
	{
		get
		{
			return DataName.PrefixWidthPercent;
		}

		set
		{
			if (value > 0)
			{
				DataName.PrefixWidthPercent = value;
			}
		}
	}

	public int Index
	{
		get
		{
			return DataName.Index;
		}
		set
		{
			DataName.Index = value;
		}
	}

	public Color Color
	{
		get { return ColorLabel.BackgroundColor; }
		set { ColorLabel.BackgroundColor = value; }
	}

	public double ColorWidthPercent
	{
		get
		{
			// Turns the swatch's requested width back into a percentage of the row; a RowWidth of
			// 400 and a WidthRequest of 40 give 10.
			return ColorLabel.WidthRequest / Controls.RowWidth * 100.0;
		}

		set
		{
			if (value > 0)
			{
				ColorLabel.WidthRequest = Controls.RowWidth * value / 100.0;
			}
		}
	}

	new public Color BackgroundColor
	{
		get { return base.BackgroundColor; }
		set
		{
			base.BackgroundColor = value;
			// The swatch keeps its own background, which is the Color property.
			DataName.BackgroundColor = value;
		}
	}

	public void SetProperties(string Prefix, Color LabelColor)
	{
		SetProperties(Prefix, "", LabelColor);
	}

	public void SetProperties(string Prefix, string ColorName, Color LabelColor)
	{
		DataName.Prefix = Prefix;
		DataName.Text = ColorName;
		SetColors(LabelColor);
	}

	private void SetColors(Color BackgroundColor)
	{
		// Swatch text gets the page background colour, not the swatch colour.
		ColorLabel.TextColor = App.Colors.PageBackground;
		ColorLabel.BackgroundColor = BackgroundColor;
	}

	private void DataColor_Clicked(object sender, EventArgs e)
	{
		if (!IsEnabled)
		{
			return;
		}
		// The sender is always this row, whatever raised the tap.
		if (Clicked is not null)
		{
			Clicked(this, e);
		}
	}
}
