using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ZedGraph;

namespace Teldevex.Galrivik.DomainLayer.Diagram
{
	/// <summary>
	/// How a diagram's series looks: its colour, symbol, whether the symbol is filled, and its line.
	/// </summary>
	public class ColorsAndSymbols
	{
		private static readonly Color[] _colors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Black, Color.DarkCyan, Color.Magenta };
		private static readonly SymbolType[] _symbols = { SymbolType.Square, SymbolType.Circle, SymbolType.Diamond, SymbolType.Triangle, SymbolType.TriangleDown, SymbolType.Star, SymbolType.XCross, SymbolType.Plus };
		private static readonly DashStyle[] _lines = { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot };

		public Color Color { get; set; }
		public SymbolType SymbolType { get; private set; }
		public bool FillSymbol { get; private set; }
		public DashStyle LineStyle { get; private set; }

		public ColorsAndSymbols Clone() => (ColorsAndSymbols)MemberwiseClone();

		/// <summary>
		/// The palette of series, by their index: 72 looks, each colour with each symbol once, the
		/// symbols filled every other series and the line style changing every ninth.
		/// </summary>
		public static List<ColorsAndSymbols> SetupColorsAndSymbols() =>
			Enumerable.Range(0, _colors.Length * _symbols.Length).Select(i => new ColorsAndSymbols
			{
				Color = _colors[i % _colors.Length],
				SymbolType = _symbols[i % _symbols.Length],
				FillSymbol = i % 2 == 0,
				LineStyle = _lines[i / _colors.Length % _lines.Length]
			}).ToList();
	}
}
