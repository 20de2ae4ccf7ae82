/*
 * Left-aligned label styled as a link in the TextLink colour, raising Clicked when tapped while
 * enabled. Text assignments go through SetProperties, so the colours are read from App.Colors
 * again on every change.
 */
namespace FennoVan;

public class DataLink : Label
{
	private TextSizes _TextSize;

	// Define Clicked event

	public delegate void EventHandler(object sender, EventArgs e);
	public event EventHandler Clicked;

	public DataLink()
	{
		Controls.SetControl(this, "", TextSizes.TextBody);
		// Replaces the TextBody size that SetControl just applied with the page's current text
		// size.
		TextSize = Controls.PageTextSize;
		SetColors();

		// Need this to make Label justified in StackLayout
		HorizontalOptions = LayoutOptions.Start;
		HorizontalTextAlignment = TextAlignment.Start;
		VerticalOptions = LayoutOptions.Center;
		VerticalTextAlignment = TextAlignment.Center;

		var TapGestureRecognizer = new TapGestureRecognizer();
		TapGestureRecognizer.Tapped += DataLabel_Clicked;
		GestureRecognizers.Add(TapGestureRecognizer);
	}

	public new string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			SetProperties(value);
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
			FontSize = Controls.GetTextSize(value);
		}
	}

	new public bool IsBold
	{
		// Only exactly Bold reads as true, so bold combined with italic reads false.
		get => FontAttributes == FontAttributes.Bold;
		set
		{
			if (value == true)
			{
				FontAttributes = FontAttributes.Bold;
			}
			else
			{
				// Clearing bold also clears any other attribute, such as italic.
				FontAttributes = FontAttributes.None;
			}
		}
	}

	public double WidthPercent
	{
		get
		{
			return WidthRequest / Controls.RowWidth * 100.0;
		}

		set
		{
			if (value > 0)
			{
				WidthRequest = Controls.RowWidth * value / 100.0;
			}
		}
	}

	public void SetProperties(string Text)
	{
		base.Text = Text;
		SetColors();
	}

	private void SetColors()
	{
		TextColor = App.Colors.TextLink;
		BackgroundColor = App.Colors.PageBackground;
	}

	private void DataLabel_Clicked(object sender, EventArgs e)
	{
		if (!IsEnabled)
		{
			return;
		}
		if (Clicked is not null)
		{
			// Forwards the sender and arguments received from the tap unchanged.
			Clicked(sender, e);
		}
	}
}
