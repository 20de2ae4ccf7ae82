namespace FennoVan;

public class DataEdit : StackLayout
{
#if ANDROID
	private App.Pages EntryPage;
#endif

	private const int DefaultHeight = -1;
	private Label TitleLabel;
	private Editor DataEditor;
	private LineSeparator LineSeparator;
	private bool _IsReadOnly;
	private TextSizes _TextSize;
	private bool _HasSeparator;

	// Define Clicked event

	public delegate void EventHandler(object sender, EventArgs e);
	public new event EventHandler Clicked;

	// Define Completed event

	public event EventHandler Completed;

	public DataEdit()
	{
		Orientation = StackOrientation.Vertical;
		HorizontalOptions = LayoutOptions.Start;

		TitleLabel = new Label
		{
			Text = ""
		};
		DataEditor = new Editor
		{
			Text = ""
		};
		LineSeparator = new();
		SetColors();
		TextSize = Controls.PageTextSize;

		DataEditor.Unfocused += DataText_Unfocused;
		DataEditor.Completed += DataText_Completed;
		DataEditor.AutoSize = EditorAutoSizeOption.TextChanges;
		DataEditor.WidthRequest = App.ScreenSize.Width();
		DataEditor.HorizontalOptions = LayoutOptions.Fill;
		DataEditor.HorizontalTextAlignment = TextAlignment.Start;
		DataEditor.VerticalOptions = LayoutOptions.Center;
		DataEditor.VerticalTextAlignment = TextAlignment.Center;

		Children.Clear();
		Children.Add(TitleLabel);
		Children.Add(DataEditor);
	}

	public new string Text
	{
		get
		{
			return DataEditor.Text;
		}

		set
		{
			DataEditor.Text = value;
			SetColors();
		}
	}

	new public double HeightRequest
	{
		get
		{
			return DataEditor.HeightRequest;
		}
		set
		{
			if (value > 0)
			{
				DataEditor.AutoSize = EditorAutoSizeOption.Disabled;
				double Height = value * Controls.GetFontSizeFactor();
				DataEditor.HeightRequest = Height;
			}
			else if (value < 0)
			{
				DataEditor.HeightRequest = DefaultHeight;
				DataEditor.AutoSize = EditorAutoSizeOption.TextChanges;
			}
		}
	}

	public bool IsReadOnly
	{
		get { return _IsReadOnly; }
		set
		{
			_IsReadOnly = value;
			DataEditor.InputTransparent = value;
		}
	}

	new public bool IsEnabled
	{
		get { return DataEditor.IsEnabled; }

		set
		{
			DataEditor.IsEnabled = value;
			if (value)
			{
				DataEditor.Opacity = 1;
			}
			else
			{
				DataEditor.Opacity = 0.75;
			}
		}
	}

	public bool IsDisabled
	{
		get { return !DataEditor.IsEnabled; }

		set
		{
			DataEditor.IsEnabled = !value;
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
			TitleLabel.FontSize = Controls.GetTextSize(value);
			DataEditor.FontSize = Controls.GetTextSize(value);
		}
	}

	public KeyboardTypes KeyboardType
	{
		set
		{
			if (value == KeyboardTypes.Email)
			{
				DataEditor.Keyboard = Keyboard.Email;
			}
			else if (value == KeyboardTypes.Numeric)
			{
				DataEditor.Keyboard = Keyboard.Numeric;
			}
			else if (value == KeyboardTypes.NumericMinusSign)
			{
				DataEditor.Keyboard = Keyboard.Numeric;
			}
			else
			{
				DataEditor.Keyboard = Keyboard.Text;
			}
		}
	}

	public double WidthPercent
	{
		get
		{
			return DataEditor.WidthRequest / Controls.RowWidth * 100.0;
		}

		set
		{
			if (value > 0)
			{
				DataEditor.WidthRequest = Controls.RowWidth * value / 100.0;
			}
		}
	}

	public string Placeholder
	{
		get
		{
			return DataEditor.Placeholder;
		}
		set
		{
			DataEditor.Placeholder = value;
		}
	}

	public bool HasSeparator
	{
		get
		{
			return _HasSeparator;
		}
		set
		{
			_HasSeparator = value;
			Children.Remove(LineSeparator);

			if (_HasSeparator)
			{
				Children.Add(LineSeparator);
			}
		}
	}

	public void Focus()
	{
		DataEditor.Focus();
	}

	public void SetProperties(string TitleText)
	{
		SetProperties(TitleText, "", DefaultHeight);
	}

	public void SetProperties(string TitleText, int HeightRequest = DefaultHeight)
	{
		SetProperties(TitleText, "", HeightRequest);
	}

	public void SetProperties(string TitleText, string DataText = "", int HeightRequest = DefaultHeight)
	{
		TitleLabel.Text = TitleText;
		DataEditor.Text = DataText;
		SetColors();
		if (this.HeightRequest == DefaultHeight)
		{
			this.HeightRequest = HeightRequest;
		}
	}

	private void SetColors()
	{
#if ANDROID
		EntryPage = App.CurrentAppPage;
#endif
		TitleLabel.TextColor = App.Colors.TextTitle;
		TitleLabel.BackgroundColor = App.Colors.PageBackground;
		DataEditor.TextColor = App.Colors.EditForeground;
		DataEditor.BackgroundColor = App.Colors.EditBackground;
	}

	private void DataText_Unfocused(object sender, FocusEventArgs e)
	{
		if (!IsEnabled)
		{
			return;
		}
#if ANDROID
		if (EntryPage != App.CurrentAppPage)
		{
			return;
		}
#endif
		if (Completed is not null)
		{
			DataEditor.IsEnabled = false;
			Completed(sender, e);
			DataEditor.IsEnabled = true;
		}
	}

	private void DataText_Completed(object sender, EventArgs e)
	{
		DataEditor.Unfocus();
	}
}
