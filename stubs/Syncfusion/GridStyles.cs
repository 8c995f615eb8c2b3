// Stand-in for the Syncfusion grid's styles (namespaces Syncfusion.Styles, Syncfusion.Drawing and the style
// classes of Syncfusion.Windows.Forms.Grid): a cell's style resolves through its named base style to the
// grid's TableStyle.
namespace Syncfusion.Styles
{
	using System.Collections;

	public enum StyleModifyType
	{
		Override
	}

	/// <summary>
	/// A style holds only the values set on it.
	/// </summary>
	public class StyleInfoBase
	{
		internal Hashtable values = new Hashtable();

		/// <summary>
		/// Override: every value set in style replaces this style's value.
		/// </summary>
		public void ModifyStyle(StyleInfoBase style, StyleModifyType modifyType)
		{
			foreach (DictionaryEntry entry in style.values)
			{
				this.values[entry.Key] = entry.Value;
			}
		}
	}
}

namespace Syncfusion.Drawing
{
	using System.Drawing;

	public class BrushInfo
	{
		private Color backColor;

		public BrushInfo(Color backColor)
		{
			this.backColor = backColor;
		}

		public Color BackColor
		{
			get { return this.backColor; }
		}
	}
}

namespace Syncfusion.Windows.Forms.Grid
{
	using System.Collections;
	using System.Drawing;
	using Syncfusion.Drawing;
	using Syncfusion.Styles;

	public enum GridBorderStyle
	{
		Flat,
		Solid
	}

	public enum GridHorizontalAlignment
	{
		Left
	}

	public enum GridVerticalAlignment
	{
		Middle
	}

	public class GridBorder
	{
		private GridBorderStyle style;
		private Color color;

		public GridBorder(GridBorderStyle style) : this(style, SystemColors.WindowFrame)
		{
		}

		public GridBorder(GridBorderStyle style, Color color)
		{
			this.style = style;
			this.color = color;
		}
	}

	public class GridBordersInfo
	{
		public GridBorder Top { get; set; }

		public GridBorder Bottom { get; set; }

		public GridBorder Right { get; set; }

		public GridBorder All { get; set; }
	}

	public class GridFontInfo
	{
		public bool Bold { get; set; }

		public string Facename { get; set; }

		public bool Italic { get; set; }

		public float Size { get; set; }
	}

	/// <summary>
	/// A cell's style reads a value not set on it from its base style, then from the TableStyle.
	/// </summary>
	public class GridStyleInfo : StyleInfoBase
	{
		internal GridControlBase owner;
		internal int rowIndex;

		public string Text
		{
			get { return (string)this.values["Text"] ?? string.Empty; }
			set { this.values["Text"] = value; }
		}

		/// <summary>
		/// "Standard" unless set; "Column Header" for the cells of row 0.
		/// </summary>
		public string BaseStyle
		{
			get
			{
				object name = this.values["BaseStyle"];
				if (name != null)
				{
					return (string)name;
				}
				return this.owner != null && this.rowIndex == 0 ? "Column Header" : "Standard";
			}
			set
			{
				this.values["BaseStyle"] = value;
			}
		}

		public bool ReadOnly
		{
			get { return (bool)(this.Get("ReadOnly") ?? false); }
			set { this.values["ReadOnly"] = value; }
		}

		public bool Enabled
		{
			get { return (bool)(this.Get("Enabled") ?? true); }
			set { this.values["Enabled"] = value; }
		}

		public bool AutoSize
		{
			get { return (bool)(this.Get("AutoSize") ?? false); }
			set { this.values["AutoSize"] = value; }
		}

		public string CellType
		{
			get { return (string)this.Get("CellType"); }
			set { this.values["CellType"] = value; }
		}

		public GridFontInfo Font
		{
			get { return (GridFontInfo)this.Own("Font", typeof(GridFontInfo)); }
		}

		public GridBordersInfo Borders
		{
			get { return (GridBordersInfo)this.Own("Borders", typeof(GridBordersInfo)); }
		}

		public BrushInfo Interior
		{
			get { return (BrushInfo)this.Get("Interior") ?? new BrushInfo(SystemColors.Window); }
			set { this.values["Interior"] = value; }
		}

		public Color TextColor
		{
			get { return (Color)(this.Get("TextColor") ?? SystemColors.WindowText); }
			set { this.values["TextColor"] = value; }
		}

		public GridHorizontalAlignment HorizontalAlignment
		{
			get { return (GridHorizontalAlignment)(this.Get("HorizontalAlignment") ?? GridHorizontalAlignment.Left); }
			set { this.values["HorizontalAlignment"] = value; }
		}

		public GridVerticalAlignment VerticalAlignment
		{
			get { return (GridVerticalAlignment)(this.Get("VerticalAlignment") ?? GridVerticalAlignment.Middle); }
			set { this.values["VerticalAlignment"] = value; }
		}

		private object Get(string name)
		{
			if (this.values.Contains(name) || this.owner == null)
			{
				return this.values[name];
			}
			GridBaseStyle baseStyle = this.owner.BaseStylesMap[this.BaseStyle];
			if (baseStyle != null && baseStyle.StyleInfo.values.Contains(name))
			{
				return baseStyle.StyleInfo.values[name];
			}
			return this.owner.TableStyle.values[name];
		}

		/// <summary>
		/// A part of the style that is changed in place, made on first use.
		/// </summary>
		private object Own(string name, System.Type type)
		{
			if (this.values[name] == null)
			{
				this.values[name] = System.Activator.CreateInstance(type);
			}
			return this.values[name];
		}
	}

	public class GridBaseStyle
	{
		private GridStyleInfo styleInfo = new GridStyleInfo();

		public string Name { get; set; }

		public GridStyleInfo StyleInfo
		{
			get { return this.styleInfo; }
		}
	}

	/// <summary>
	/// The named base styles of a grid.
	/// </summary>
	public class GridBaseStylesMap
	{
		private Hashtable styles = new Hashtable();

		public GridBaseStyle this[string name]
		{
			get { return (GridBaseStyle)this.styles[name]; }
		}

		public void AddRange(GridBaseStyle[] baseStyles)
		{
			foreach (GridBaseStyle baseStyle in baseStyles)
			{
				this.styles[baseStyle.Name] = baseStyle;
			}
		}
	}
}
